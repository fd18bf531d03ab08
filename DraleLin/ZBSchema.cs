/*
 * Holds the data contracts for the v1 and v2 snapshot service: requests name LUNs, properties or
 * datasets, and responses return arrays of per-item results. Most result types carry their own
 * ZebiException, so each item reports its own outcome inside one reply. A result counts as
 * successful only when ZebiException.IsSuccess sees the exact code "COMMAND_SUCCEED". Only members
 * marked [DataMember] are serialized, under the v1 or v2 namespace named on each class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace DraleLin
{
    /// <summary>
    /// [Serializable] adds support for formatter-based serialization, while the DataContract and
    /// DataMember attributes decide the service wire shape.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class SystemProperty
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string[] values { get; set; }
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class ZebiException
    {
        /// <summary>
        /// DataContractSerializer builds instances without running constructors, so these null
        /// assignments apply only to objects created in code.
        /// </summary>
        public ZebiException()
        {
            message = null;
            code = null;
            details = null;
            extendedData = null;
        }

        /// <summary>
        /// extendedData is not set here and keeps its default of null.
        /// </summary>
        public ZebiException(string message, string code, string details)
        {
            this.message = message;
            this.code = code;
            this.details = details;
        }

        [DataMember]
        public string code { get; set; }
        [DataMember]
        public string message { get; set; }
        [DataMember]
        public string details { get; set; }

        /// <summary>
        /// DataContractJsonSerializer writes a Dictionary&lt;string,string&gt; as an array of
        /// Key/Value objects, not as a JSON object.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> extendedData { get; set; }

        /// <summary>
        /// Uses a case-sensitive string.Compare, so "command_succeed" gives false; a null or empty
        /// code also gives false, as does a null exception object created by the default
        /// constructor.
        /// </summary>
        public bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(code) && 0 == string.Compare(code, "COMMAND_SUCCEED"))
            {
                return true;
            }

            return false;
        }
    }

    //  Result for a single snapshot task
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class SnapshotStatus
    {
        [DataMember]
        public string lunId { get; set; }               //  Volume Path, e.g. "113390fc-732b-1369-9b4e-b23b6be4764d"
        [DataMember]
        public string snapshotPath { get; set; }        //  Snapshot Path, e.g. z3170-4/113390fc-732b-1369-9b4e-b23b6be4764d@vss_snap_1371630330641
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class HostLunState
    {
        [DataMember]
        public string lunId { get; set; }
        [DataMember]
        public string owner { get; set; }
        [DataMember]
        public ZebiException exception { get; set; }
    }

    /// <summary>
    /// Each SnapshotStatus pairs a lunId with its snapshotPath or its own exception.
    /// </summary>
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class CreateSnapshotResponse
    {
        [DataMember]
        public SnapshotStatus[] snapResults { get; set; }
    }

    // Create snapshot request
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class CreateSnapshotRequest
    {
        /// <summary>
        /// The v1 request names LUNs by plain strings; the v2 CreateDatasetSnapshotRequest uses
        /// ZebiStorageId objects instead.
        /// </summary>
        [DataMember]
        public string[] lunIds { get; set; }
        [DataMember]
        public ZebiBackupType backupType { get; set; }
        [DataMember]
        public ZebiApplicationType application { get; set; }
        [DataMember]
        public string zebiNodeFqdn { get; set; }
        [DataMember]
        public string zebiNodeId { get; set; }
        [DataMember]
        public bool clusterBackup { get; set; }
    }

    // FindLun Request
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class FindLunRequest
    {
        /// <summary>
        /// Plain LUN id strings; v2 lookups use FindDatasetRequest with typed ZebiRequestId
        /// entries.
        /// </summary>
        [DataMember]
        public string[] lunIds { get; set; }
        [DataMember]
        public bool clusterSearch { get; set; }
        [DataMember]
        public string zebiNodeFqdn { get; set; }
        [DataMember]
        public string zebiNodeId { get; set; }
    }

    // A host may support multiple Mivenor systems
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class FindLunResponse
    {
        /// <summary>
        /// Each HostLunState reports one LUN with its owner or its own exception.
        /// </summary>
        [DataMember]
        public HostLunState[] findResults { get; set; }
    }

    [Serializable()]
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class ListPropertyRequest
    {
        [DataMember]
        public string[] names { get; set; }
    }

    [Serializable()]
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v1")]
    public class ListPropertyResponse
    {
        /// <summary>
        /// One SystemProperty per returned name, each with its values array and its own exception.
        /// </summary>
        [DataMember]
        public SystemProperty[] listResults { get; set; }
    }

    /// <summary>
    /// No Namespace is given, so the data contract namespace falls back to the default one derived
    /// from the CLR namespace DraleLin, unlike the other classes here.
    /// </summary>
    [DataContract]
    public class FindConnectedSystemResponse
    {
        [DataMember]
        public string[] findResults { get; set; }
    }

#region Version 2
    /// <summary>
    /// Classes in this region use the v2 schema namespace, matching the v2 types in TdpaSchema.cs.
    /// </summary>
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class HostShareAttributes
    {
        [DataMember]
        // shareName will be NFS:<path> or CIFS:<shareName> 
        public string shareName { get; set; }
        [DataMember]
        // shareDirectory is the local path visible to the agent
        public string shareDirectory { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class HostVolumeAttributes
    {
        [DataMember]
        // a unique GUID for a volume that application can use.
        // for Linux, this GUID is persistent for a reboot, but not across OS re-installation.
        public string volumeNameGuid { get; set; }
        [DataMember]
        // a particular volume is accessible at multiple paths/mount points on different nodes
        public string[] volumePaths { get; set; }
        [DataMember]
        // some volumes like NAS log volumes are not cluster shared
        public bool isCsv { get; set; }
        /// <summary>
        /// The JSON member name is taken from the property name datsetIds, so renaming the property
        /// changes the wire format unless a Name is set on DataMember.
        /// </summary>
        [DataMember]
        // for snapshots, volumePaths can be Null since the snapshot may not be mounted/exported
        public ZebiStorageId[] datsetIds { get; set; }
        [DataMember]
        public int volumeType { get; set; }
        [DataMember]
        public HostShareAttributes[] shares { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class HostDatasetAttributes
    {
        [DataMember]
        // a ZebiId that DPA can query
        public ZebiStorageId datasetId { get; set; }
        [DataMember]
        public HostVolumeAttributes[] volumes { get; set; }
        [DataMember]
        // the ZEBI paths (or local paths?) that holds the backing storage for the dataset
        public string zebiNodeFqdn { get; set; }
        [DataMember]
        // >=0 means higher priority, <0 means lower priority
        public int priority { get; set; }
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class QuiesceResult
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class FindDatasetAttributesResult
    {
        /// <summary>
        /// A public field rather than a property; DataMember serializes fields the same way.
        /// </summary>
        [DataMember]
        public HostDatasetAttributes dataset;
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class FindDatasetAttributesResponse
    {
        /// <summary>
        /// The same FindDatasetRequest as FindZebiDataset drives this lookup, but each result wraps
        /// full HostDatasetAttributes.
        /// </summary>
        [DataMember]
        public FindDatasetAttributesResult[] findResults { get; set; }
    }
#endregion
}
