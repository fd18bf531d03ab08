using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Security.Permissions;
using System.Xml.Serialization;
namespace DraleLin
{
    // V2
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class ZebiRequestId
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public ZebiIdType idType { get; set; }

        public ZebiRequestId()
        {
            InitializeRequestId(string.Empty, ZebiIdType.ZEBI_ID_TYPE_UNKNOWN);
        }
        
        public ZebiRequestId(string nameIn, ZebiIdType idTypeIn)
        {
            InitializeRequestId(nameIn, idTypeIn);
        }

        /// <summary>
        /// Empty or null nameIn leaves name as string.Empty, so name is never null after this call.
        /// idTypeIn is stored as given, even if it is UNKNOWN.
        /// </summary>
        public void InitializeRequestId(string nameIn, ZebiIdType idTypeIn)
        {
            name = string.Empty;
            idType = ZebiIdType.ZEBI_ID_TYPE_UNKNOWN;
            if (!string.IsNullOrEmpty(nameIn))
                name = nameIn;
            idType = idTypeIn;
        }

        /// <summary>
        /// Valid only when name is non-empty and idType is not UNKNOWN. fullCheck has no effect at
        /// this level.
        /// </summary>
        public bool IsValid(bool fullCheck)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (idType == ZebiIdType.ZEBI_ID_TYPE_UNKNOWN)
            {
                return false;
            }

            return true;
        }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class ZebiStorageId : ZebiRequestId
    {
        //  for LUN, this is the volumepath
        //  for NAS, this is its relative NAS dataset name in shared pool
        [DataMember]
        public string zfsDatasetPath { get; set; }

        [DataMember]
        public string ownerMachine { get; set; }

        /// <summary>
        /// Every constructor goes through InitializeStorageId or copies fields, so zfsDatasetPath
        /// and ownerMachine start as string.Empty rather than null. The copy constructor is the
        /// exception: it copies both fields as they are, nulls included.
        /// </summary>
        public ZebiStorageId() : base() { InitializeStorageId(string.Empty, ZebiIdType.ZEBI_ID_TYPE_UNKNOWN, string.Empty, string.Empty); }
        public ZebiStorageId(string nameIn, ZebiIdType idTypeIn) : base(nameIn, idTypeIn) { InitializeStorageId(nameIn, idTypeIn, string.Empty, string.Empty); }
        public ZebiStorageId(string nameIn, ZebiIdType idTypeIn, string zfsDatasetPathIn) : base(nameIn, idTypeIn) { InitializeStorageId(nameIn, idTypeIn, zfsDatasetPathIn, string.Empty); }
        public ZebiStorageId(string nameIn, ZebiIdType idTypeIn, string zfsDatasetPathIn, string ownerIn) : base(nameIn, idTypeIn) { InitializeStorageId(nameIn, idTypeIn, zfsDatasetPathIn, ownerIn); }
        /// <summary>
        /// Throws NullReferenceException when zebiStorageIdIn is null, because the base call reads
        /// it first.
        /// </summary>
        public ZebiStorageId(ZebiStorageId zebiStorageIdIn) : base(zebiStorageIdIn.name, zebiStorageIdIn.idType) { zfsDatasetPath = zebiStorageIdIn.zfsDatasetPath; ownerMachine = zebiStorageIdIn.ownerMachine; }
        /// <summary>
        /// The implicit base() call first sets empty defaults, then InitializeStorageId overwrites
        /// them with the values from zebiRequestIdIn. A null zebiRequestIdIn throws.
        /// </summary>
        public ZebiStorageId(ZebiRequestId zebiRequestIdIn, string zfsDatasetPathIn, string ownerIn) { InitializeStorageId(zebiRequestIdIn.name, zebiRequestIdIn.idType, zfsDatasetPathIn, ownerIn); ; }

        /// <summary>
        /// Null or empty path and owner arguments become string.Empty. Name and idType follow the
        /// base rules, so a later IsValid(false) depends only on the inputs for name and type.
        /// </summary>
        public void InitializeStorageId(string nameIn, ZebiIdType idTypeIn, string zfsDatasetPathIn, string ownerIn)
        {
            InitializeRequestId(nameIn, idTypeIn);
            zfsDatasetPath = string.Empty;
            ownerMachine = string.Empty;
            if (!string.IsNullOrEmpty(zfsDatasetPathIn))
                zfsDatasetPath = zfsDatasetPathIn;

            if (!string.IsNullOrEmpty(ownerIn))
                ownerMachine = ownerIn;
        }

        /// <summary>
        /// This hides the base method rather than overriding it. A call through a ZebiRequestId
        /// reference runs only the base check and never the path and owner checks.
        /// </summary>
        public new bool IsValid(bool fullCheck)
        {
            if (base.IsValid(fullCheck) == false)
            {
                return false;
            }

            // With fullCheck the id must also carry a dataset path and an owner machine. Without
            // it, a bare name and type are enough.
            if (fullCheck)
            {
                if (string.IsNullOrEmpty(zfsDatasetPath))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(ownerMachine))
                {
                    return false;
                }
            }

            return true;
        }
    }

    //  Result for a single SnapshotDataset task
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class SnapshotDatasetResult
    {
        /// <summary>
        /// Echoes the id sent in the request, so the caller can match each result to its request.
        /// </summary>
        [DataMember]
        public ZebiStorageId resultId { get; set; }                     //  Id which is passed from TDPA Client, i.e. Microsoft VDS
        [DataMember]
        public string zfsSnapshotPath { get; set; }
        [DataMember]
        public string zfsSnapshotFinalName { get; set; }                //  When creating snapshot for pool-level NAS, this name is different from snapshotName
        /// <summary>
        /// Set per result, so one dataset can fail while the others in the same request succeed.
        /// </summary>
        [DataMember]
        public ZebiException exception { get; set; }
    }

    //  Request to Find Dataset
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class FindDatasetRequest
    {
        [DataMember]
        public ZebiRequestId[] requestIds { get; set; }                 //  Id may be TDPA supported: LUNID/UNCPATH/VSS_SHADOWID
        [DataMember]
        public bool clusterSearch { get; set; }
        [DataMember]
        public string[] zebiNodeFqdns { get; set; }                     //  If clusterSearch is set to true, this field will be ignored by Client
        [DataMember]
        public string arrayGuid { get; set; }                           //  Array that we want to search for
    }

    //  Result to Find Dataset
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class FindDatasetResult
    {
        [DataMember]
        public ZebiStorageId resultId { get; set; }
        [DataMember]
        public string zebiNodeFqdn { get; set; }
        /// <summary>
        /// Ranks candidate results for the same id when more than one node reports it.
        /// </summary>
        [DataMember]
        public int priority { get; set; }
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class FindDatasetResponse
    {
        /// <summary>
        /// Holds one entry per match found for the ids in the request.
        /// </summary>
        [DataMember]
        public FindDatasetResult[] findResults { get; set; }
        [DataMember]
        public string[] initiators { get; set; }
    }

    //  Request to create snapshot
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class CreateDatasetSnapshotRequest
    {
        [DataMember]
        public ZebiStorageId[] requestIds { get; set; }
        [DataMember]
        public ZebiBackupType backupType { get; set; }
        [DataMember]
        public ZebiApplicationType application { get; set; }
        [DataMember]
        public ZebiConsistencyType consistency { get; set; }
        [DataMember]
        public string arrayGuid { get; set; }
        [DataMember]
        public bool clusterBackup { get; set; }
        [DataMember]
        public string snapshotSetDescription { get; set; }
    }

    //  Response of creating snapshot
    //  b/c data is small, we don't use subscribe and notification mechanism
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class CreateDatasetSnapshotResponse
    {
        [DataMember]
        public SnapshotDatasetResult[] snapResults { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class DisconnectSnapshotTask
    {
        [DataMember]
        public ZebiRequestId requestId { get; set; }
        /// <summary>
        /// Gives the mount point that is unmounted. The path forms are shown in the comment on
        /// DisconnectSnapshotRequest.
        /// </summary>
        [DataMember]
        public string snapshotDevice { get; set; }      // e.g. the Backup/Recovery volume path: N:\
        [DataMember]
        public string zfsDatasetPath { get; set; }      // source volume of snapshot
        [DataMember]
        public bool autoRecovered { get; set; }         // dismount or dismount & delete the snapshot?
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class DisconnectSnapshotResult
    {
        [DataMember]
        public ZebiRequestId resultId { get; set; }
        [DataMember]
        public string zfsSnapshotPath { get; set; }
        [DataMember]
        public string zfsSnapshotFinalName { get; set; }
        /// <summary>
        /// Set per task, so each disconnect in a batch succeeds or fails on its own.
        /// </summary>
        [DataMember]
        public ZebiException exception { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class DisconnectSnapshotRequest
    {
        // snapshotDevice: which is the path of mounted snapshot to unmount, like "A:" or "\\\\?\\Volume{165fe361-8519-11e0-80f1-806e6f6e6963}\\".
        [DataMember]
        public DisconnectSnapshotTask[] disconnectTasks { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class DisconnectSnapshotResponse
    {
        [DataMember]
        public DisconnectSnapshotResult[] disconnectResults { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class SyncReplicationStatus_V2_5
    {
        //  This status is only from agent perspective, and is possible to refer peer agent in future if needed
        [DataMember]
        public string activeHost { get; set; }
        [DataMember]
        public string standbyHost { get; set; }
        /// <summary>
        /// Carried as free text rather than an enum, so receivers compare it as a string.
        /// </summary>
        [DataMember]
        public string currentState { get; set; }
    }

    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class SyncReplicationPoolPairConfig_V2_5
    {
        [DataMember]
        public string localPoolName { get; set; }
        [DataMember]
        public string peerPoolName { get; set; }
        [DataMember]
        public string[] localNetworkAddresses { get; set; }     //  e.g. 10.0.0.3:445, for Linux host with multiple NICs, will be useful
        [DataMember]
        public string[] peerNetworkAddresses { get; set; }
    }

    // This structure is parallel to "address_change_notification" protocol buffer
    // A DP Agent can use this to notify TDPA Service (or Rserver) about any internal changes
    [DataContract(Namespace = "http://schemas.mivenor.example/tdpa/v2")]
    public class NotifyRequest
    {
        [DataMember]
        public string name { get; set; }                //  e.g. AGENT_LEFT, PATH_LOSS, REPLICATION_STATUS_CHANGE, TDPA_SVC_DOWN
        [DataMember]
        public string eventClass { get; set; }          //  e.g. DP_AGENT, PATH
        [DataMember]
        public string arrayGuid { get; set; }
        /// <summary>
        /// Free-form strings whose meaning depends on name and eventClass.
        /// </summary>
        [DataMember]
        public string[] details { get; set; }
        [DataMember]
        public string networkAddress { get; set; }      // e.g. 10.0.0.3:445
        /// <summary>
        /// Lets the agent report an error as part of the change it announces.
        /// </summary>
        [DataMember]
        public ZebiException exception { get; set; }
    }
}
