#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DraleLin
{
    /// <summary>
    /// Contract that every array connection must implement. Bool returns and parameters are
    /// marshalled as single bytes.
    /// </summary>
    public abstract class IStorageSystem
    {
        /// <summary>
        /// Initializes the storage system using access information from the caller.
        /// </summary>
        /// <param name="settingIn">
        /// Storage system setting which contains the storage system IP Address/FQDN, array GUID and credentials to start the storage management API.
        /// </param>
        /// <returns>Storage system object with possibly updated address and GUID information.</returns>
        public abstract StorageSystemSetting OpenConnection(StorageSystemSetting settingIn);

        /// <summary>
        /// Verifies if network connection exists between client and storage system.
        /// If network connectivity exists, it authenticates the storage management API startup.
        /// If storage management API startup authenticaion is successful, then the storage management API are started and are ready to accept commands.
        /// In the event where networking connectivity or credentials are bad, a System.Exception is thrown.
        /// </summary>
        /// <param name="setting">
        /// Storage system setting used to establish the storage management connection.
        /// </param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool GetArrayConnection(StorageSystemSetting setting);

        /// <summary>
        /// This function verifies authentication with the provided setting.
        /// </summary>
        /// <param name="setting">Setting to use for authentication.</param>
        public abstract void VerifyConnection(StorageSystemSetting setting);

        /// <summary>
        /// This function verifies setting provided. If the setting is not valid, an error is thrown.
        /// </summary>
        /// <param name="setting">Zebi setting object for the storage system.</param>
        /// <param name="upgradeConfiguration">If true, action will attempt to upgrade the array configuration to a supported version.</param>
        public abstract void VerifyConnectionSettings(StorageSystemSetting setting, [MarshalAs(UnmanagedType.U1)] bool upgradeConfiguration);

        /// <summary>
        /// Returns a list of supported API versions that the Agent also supports.
        /// </summary>
        /// <returns></returns>
        public abstract string[] ListSupportedApiVersions(StorageSystemSetting setting);

        /// <summary>
        /// DE29817, DE30832: Read system properties to extract server information for storage connections of shared service accounts.
        /// Uses Zebi to read system properties required by the caller.
        /// </summary>
        /// <param name="findProperties"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public abstract string[] ListSystemProperties(string[] findProperties, StorageSystemSetting setting);

        /// <summary>
        /// Returns a list of snapshots.
        /// </summary>
        /// <param name="snapshotDatasetPath"></param>
        /// <param name="snapshotPattern"></param>
        /// <returns></returns>
        public abstract string[] ListSnapshots (string snapshotDatasetPath, string snapshotPattern);

        /// <summary>
        /// Returns a list of LUN status given an array of LUN dataset paths.
        /// </summary>
        /// <param name="lunDatasetPaths"></param>
        /// <returns></returns>
        public abstract ZebiLunStatus[] ListLunsByPath (string[] lunDatasetPaths);

        /// <summary>
        /// Returns a list of LUN status given an array of LUN IDs.
        /// </summary>
        /// <param name="lunIds"></param>
        /// <returns></returns>
        public abstract ZebiLunStatus[] ListLunsById(string[] lunIds);

        /// <summary>
        /// Returns one status per snapshot path. When errorIfNotExist is false, a missing snapshot
        /// is not reported as an error.
        /// </summary>
        public abstract ZebiDatasetStatus[] DeleteSnapshots (string[] snapshotPaths, [MarshalAs(UnmanagedType.U1)] bool recursive, [MarshalAs(UnmanagedType.U1)] bool errorIfNotExist);

        /// <summary>
        /// Creates an array of crash consistent snapshots.
        /// </summary>
        /// <param name="snapshotPaths"></param>
        /// <param name="overwriteIfExists"></param>
        /// <param name="cleanupOnError"></param>
        /// <returns></returns>
        public abstract ZebiDatasetStatus[] CreateSnapshots (string[] snapshotPaths, [MarshalAs(UnmanagedType.U1)] bool overwriteIfExists, [MarshalAs(UnmanagedType.U1)] bool cleanupOnError);

        /// <summary>
        /// Deletes a dataset. If errorIfNotExist is false, then no error if the dataset doesn't exist.
        /// </summary>
        /// <param name="datasetPath"></param>
        /// <param name="recursive"></param>
        /// <param name="errorIfNotExist"></param>
        /// <returns></returns>
        public abstract void DeleteDataset (string datasetPath, [MarshalAs(UnmanagedType.U1)] bool recursive, [MarshalAs(UnmanagedType.U1)] bool errorIfNotExist);

        /// <summary>
        /// The three flags control inheriting source settings, making the clone read-only and
        /// promoting it.
        /// </summary>
        public abstract string CloneSnapshot(string snapshotPath, string cloneName, [MarshalAs(UnmanagedType.U1)] bool inheritCloneSourceSettings, [MarshalAs(UnmanagedType.U1)] bool readOnly, [MarshalAs(UnmanagedType.U1)] bool promoteClone);

        /// <summary>
        /// Mask the LUN for the specified initiators.
        /// If initiators are FC devices, then they are FC Target Ports. 
        /// If initiators are iSCSI devices, then they are iSCSI Initiator Node Names.
        /// </summary>
        /// <param name="lunId"></param>
        /// <param name="initiators"></param>
        /// <returns></returns>
        public abstract void MaskLun(string lunId, string[] initiators);

        /// <summary>
        /// Unmask the LUN for the specified initiators. Same properties as NmsAgent::VssMaskLun.
        /// </summary>
        /// <param name="lunId"></param>
        /// <param name="initiators"></param>
        /// <returns></returns>
        public abstract void SurfaceLun(string lunId, string[] initiators);

        /// <summary>
        /// Returns destination LUN on the storage system given a snapshot and a clone.
        /// Use VssGetTargetLun to obtain the LUN for the snapshot/clone pair.
        /// </summary>
        /// <param name="snapshotPath"></param>
        /// <param name="clonePath"></param>
        /// <returns></returns>
        public abstract string VssGetTargetLun (string snapshotPath, string clonePath);

        /// <summary>
        /// Sets up a LUN given a snapshot and a clone.
        /// First, the clone is masked to the initiators.
        /// Second, the LUN is found on the array based on meta-data existing on only the destination LUN and the provided snapshot path.
        /// Third, the LUN is unsurfaced to the target host per unsurfacing options provided by the caller.
        /// Device discovery is NOT required after this method. The host-level storage stack is completely up and online.
        /// </summary>
        /// <param name="snapshotPath"></param>
        /// <param name="clonePath"></param>
        /// <param name="lunId"></param>
        /// <param name="initiators"></param>
        /// <returns></returns>
        public abstract void VssLocateLun (string snapshotPath, string clonePath, string lunId, string[] initiators);

        /// <summary>
        /// Returns an update method if available.
        /// </summary>
        /// <param name="architecture"></param>
        /// <returns></returns>
        public abstract TDPSInstallableVersion GetTDPSInstallableVersion (string architecture);

        /// <summary>
        /// A method to detach a vss snapshot from the view. Used in plugin program upgrade.
        /// </summary>
        /// <param name="disconectRequest"></param>
        /// <returns></returns>
        public abstract DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest disconectRequest);

        public abstract SyncReplicationStatus_V2_5 GetSyncReplicationStatus(string datasetPath);

        public abstract List<SyncReplicationPoolPairConfig_V2_5> GetSyncReplicationPoolPairObjects();

        /// <summary>
        /// Failure is returned as a ZebiException value rather than thrown.
        /// </summary>
        public abstract ZebiException NotifyOnChange(NotifyRequest notifyRequest);
    }

    /// <summary>
    /// Neither field is ever null; null or empty inputs become empty strings.
    /// </summary>
    public class ZebiConnectionAddress
    {
        public string arrayGuid;
        public string storageSystemAddress;

        public ZebiConnectionAddress()
        {
            storageSystemAddress = String.Empty;
            arrayGuid = String.Empty;
        }

        /// <summary>
        /// Each argument is checked separately, so a missing address still keeps a supplied GUID.
        /// </summary>
        public ZebiConnectionAddress(string storageSystemAddressIn, string arrayGuidIn)
        {
            storageSystemAddress = String.Empty;
            arrayGuid = String.Empty;
            if (!String.IsNullOrEmpty(storageSystemAddressIn))
            {
                storageSystemAddress = storageSystemAddressIn;
            }

            if (!String.IsNullOrEmpty(arrayGuidIn))
            {
                arrayGuid = arrayGuidIn;
            }
        }
    }
}
