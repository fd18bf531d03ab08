/*
 * Implements the storage-array calls for the v1 web API as remote calls over HTTPS POST. Each
 * operation builds its URL through FormatUrl, serializes its arguments with m_serializer and posts
 * them with HttpPost. If the reply carries an m_exception, that exception is wrapped and thrown;
 * otherwise m_result is deserialized into the return type. Operations that v1 lacks throw
 * NotSupportedException, and subclasses override them. Because FormatUrl is virtual, every
 * inherited call uses the URL scheme of the most-derived class, so subclasses can move all calls
 * to a later API version by overriding it.
 */
using System;
using System.Resources;
using System.Collections.Generic;
namespace DraleLin
{
    /// <summary>
    /// Adds no fields of its own and relies on m_serializer and m_storageSystemAddress inherited
    /// from StorageSystemBase.
    /// </summary>
    class StorageSystemV1 : StorageSystemBase
    {
        public StorageSystemV1(ZebiConnectionAddress zebiConnectAddress) : base(zebiConnectAddress)
        {
        }
        /// <summary>
        /// The only operation here that passes its settings through OpenConnection and posts with
        /// the three-argument HttpPost, so the request uses the setting that OpenConnection returns
        /// rather than the one passed in.
        /// </summary>
        public override string[] ListSystemProperties(string[] findProperties, StorageSystemSetting setting)
        {
            string[] propertyMappings = new string[0];

            try
            {
                string url = FormatUrl("listSystemProperties");
                // findProperties is serialized before OpenConnection is called, so a serialization
                // failure throws before any connection work is done.
                byte[] requestBytes = m_serializer.SerializeCallBytes(findProperties);
                StorageSystemSetting certBasedSetting = OpenConnection(setting);
                ZebiResult result = HttpPost(url, requestBytes, certBasedSetting);
                // A non-null m_exception means the call failed; it becomes the inner exception, so
                // the reported cause stays visible to callers.
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed requesting storage system properties.", result.m_exception);
                }

                // Reached only when m_exception is null; the deserialized array replaces the empty
                // placeholder, and the return below is reached only through this assignment
                // because every failure throws.
                propertyMappings = m_serializer.DeserializeStringArray(result.m_result);
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its stack trace unchanged, so
                // callers see the wrapped ZebiSystemException, or any serializer or transport
                // exception, exactly as it was raised.
                throw;
            }

            return propertyMappings;
        }

        /// <summary>
        /// Sends the dataset path and the pattern as two serialized arguments; the remote
        /// listSnapshots operation decides what the pattern matches.
        /// </summary>
        public override string[] ListSnapshots(string snapshotDatasetPath, string snapshotPattern)
        {
            string[] snapshotPaths = new string[0];
            try
            {
                string url = FormatUrl("listSnapshots");
                byte[] requestBytes = m_serializer.SerializeCallBytes(snapshotDatasetPath, snapshotPattern);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed listing snapshots.", result.m_exception);
                }
                snapshotPaths = m_serializer.DeserializeStringArray(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return snapshotPaths;
        }

        /// <summary>
        /// Converts the list that DeserializeLunArray returns into an array, giving one
        /// ZebiLunStatus per deserialized entry.
        /// </summary>
        public override ZebiLunStatus[] ListLunsByPath(string[] lunDatasetPaths)
        {
            List<ZebiLunStatus> tsLunStatuses = new List<ZebiLunStatus>();
            try
            {
                string url = FormatUrl("listLunsByPath");
                byte[] requestBytes = m_serializer.SerializeCallBytes(lunDatasetPaths);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed listing luns by path.", result.m_exception);
                }
                tsLunStatuses = m_serializer.DeserializeLunArray(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return tsLunStatuses.ToArray();
        }

        public override ZebiLunStatus[] ListLunsById(string[] lunIds)
        {
            List<ZebiLunStatus> tsLunStatuses = new List<ZebiLunStatus>();
            try
            {
                string url = FormatUrl("listLunsById");
                byte[] requestBytes = m_serializer.SerializeCallBytes(lunIds);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    // Unlike the other calls here, a failure is wrapped in a plain Exception, so a
                    // handler that catches only ZebiSystemException will not catch it.
                    throw new Exception("Failed listing luns by id.", result.m_exception);
                }

                tsLunStatuses = m_serializer.DeserializeLunArray(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return tsLunStatuses.ToArray();
        }

        /// <summary>
        /// Passes recursive and errorIfNotExist after the paths, in that order. The remote
        /// deleteSnapshots operation applies their effect, and the outcome for the batch comes back
        /// as ZebiDatasetStatus entries.
        /// </summary>
        public override ZebiDatasetStatus[] DeleteSnapshots(string[] snapshotPaths, bool recursive, bool errorIfNotExist)
        {
            List<ZebiDatasetStatus> tsDatasetStatuses = new List<ZebiDatasetStatus>();

            try
            {
                string url = FormatUrl("deleteSnapshots");
                byte[] requestBytes = m_serializer.SerializeCallBytes(snapshotPaths, recursive, errorIfNotExist);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed deleting snapshots.", result.m_exception);
                }
                tsDatasetStatuses = m_serializer.DeserializeDatasetArray(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return tsDatasetStatuses.ToArray();
        }

        /// <summary>
        /// Creates several snapshots in one request. overwriteIfExists and cleanupOnError are
        /// passed on unchanged, and the per-dataset results come back as ZebiDatasetStatus entries.
        /// </summary>
        public override ZebiDatasetStatus[] CreateSnapshots(string[] snapshotPaths, bool overwriteIfExists, bool cleanupOnError)
        {
            List<ZebiDatasetStatus> tsDatasetStatuses = new List<ZebiDatasetStatus>();

            try
            {
                string url = FormatUrl("createSnapshots");
                byte[] requestBytes = m_serializer.SerializeCallBytes(snapshotPaths, overwriteIfExists, cleanupOnError);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed creating snapshot(s).", result.m_exception);
                }
                tsDatasetStatuses = m_serializer.DeserializeDatasetArray(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return tsDatasetStatuses.ToArray();
        }

        /// <summary>
        /// Returns nothing on success; the only sign of failure is the exception raised when
        /// m_exception is set.
        /// </summary>
        public override void DeleteDataset(string datasetPath, bool recursive, bool errorIfNotExist)
        {
            try
            {
                string url = FormatUrl("deleteDataset");
                byte[] requestBytes = m_serializer.SerializeCallBytes(datasetPath, recursive, errorIfNotExist);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed deleting the LUN clone of a snapshot.", result.m_exception);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the list calls, this method returns m_result as it is instead of passing it
        /// through the serializer, so the returned path is exactly the string the reply carried.
        /// </summary>
        public override string CloneSnapshot(string snapshotPath, string cloneName, bool inheritCloneSourceSettings, bool readOnly, bool promoteClone)
        {
            string datasetPath = null;
            string url = null;
            byte[] requestBytes = null;
            ZebiResult result = null;
            try
            {
                // Set to empty inside the try, but any failure below throws, so a failed call
                // never hands this empty value to the caller.
                datasetPath = string.Empty;
                url = FormatUrl("cloneSnapshot");
                requestBytes = m_serializer.SerializeCallBytes(snapshotPath, cloneName, inheritCloneSourceSettings, readOnly, promoteClone);
                result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed creating the LUN clone of snapshot.", result.m_exception);
                }
                datasetPath = result.m_result;
            }
            catch (Exception)
            {
                throw;
            }

            return datasetPath;
        }

        /// <summary>
        /// Posts the LUN id and initiator list to vssMaskLunByInitiators; SurfaceLun below sends
        /// the same two arguments to vssSurfaceLunByInitiators.
        /// </summary>
        public override void MaskLun(string lunId, string[] initiators)
        {
            try
            {
                string url = FormatUrl("vssMaskLunByInitiators");
                byte[] requestBytes = m_serializer.SerializeCallBytes(lunId, initiators);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    // The LUN id is put into the message so the failing LUN can be identified from
                    // the exception alone.
                    throw new ZebiSystemException(string.Format("Failed Mivenor storage server http request to mask lun: {0}.", lunId), result.m_exception);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void SurfaceLun(string lunId, string[] initiators)
        {
            try
            {
                string url = FormatUrl("vssSurfaceLunByInitiators");
                byte[] requestBytes = m_serializer.SerializeCallBytes(lunId, initiators);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException(string
                        .Format("Failed Mivenor storage server http request to unmask or surface lun: {0}.", lunId), result.m_exception);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the LUN id reported for the given snapshot and clone paths. Like CloneSnapshot,
        /// it returns the raw m_result string without deserializing it.
        /// </summary>
        public override string VssGetTargetLun(string snapshotPath, string clonePath)
        {
            string lunId = null;
            string url = null;
            byte[] requestBytes = null;
            ZebiResult result = null;
            try
            {
                lunId = string.Empty;
                url = FormatUrl("vssGetTargetLun");
                requestBytes = m_serializer.SerializeCallBytes(snapshotPath, clonePath);
                result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException(string.Format("Failed to get target LUN from storage array, for: {0}.", snapshotPath), result.m_exception);
                }
                lunId = result.m_result;
            }
            catch (Exception)
            {
                throw;
            }
            return lunId;
        }

        /// <summary>
        /// Sends the snapshot path, clone path, LUN id and initiators in that order and returns
        /// nothing; success is signalled only by the absence of m_exception.
        /// </summary>
        public override void VssLocateLun(string snapshotPath, string clonePath, string lunId, string[] initiators)
        {
            try
            {
                string url = FormatUrl("vssLocateLun");
                byte[] requestBytes = m_serializer.SerializeCallBytes(snapshotPath, clonePath, lunId, initiators);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException(string.Format("Failed storage array http request to locate target lun. for:{0}.", snapshotPath), result.m_exception);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the architecture string as the only argument and returns what
        /// DeserializeTDPSInstallableVersion builds from the reply. The null initial value is never
        /// returned, because every failure throws.
        /// </summary>
        public override TDPSInstallableVersion GetTDPSInstallableVersion(string architecture)
        {
            TDPSInstallableVersion tdpsInstallableVersion = null;
            try
            {
                string url = FormatUrl("getTDPSInstallableVersion");
                byte[] requestBytes = m_serializer.SerializeCallBytes(architecture);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException(
                        "Failed storage array http request to get TDPS version info.",
                        result.m_exception);
                }
                tdpsInstallableVersion =
                    m_serializer.DeserializeTDPSInstallableVersion(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }

            return tdpsInstallableVersion;
        }

        /// <summary>
        /// v1 has no disconnect operation; StorageSystemV2 overrides this method to post to
        /// vssDisconnectSnapshot.
        /// </summary>
        public override DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest disconectRequest)
        {
            throw new NotSupportedException("Disconnect snapshot is not supported by this webapi version");
        }

        /// <summary>
        /// This method and the two that follow are overridden in StorageSystemV2_5; calling them on
        /// a V1 or V2 instance always throws NotSupportedException.
        /// </summary>
        public override SyncReplicationStatus_V2_5 GetSyncReplicationStatus(string datasetPath)
        {
            throw new NotSupportedException("Get synchronous replication status is not supported by this webapi version");
        }

        public override List<SyncReplicationPoolPairConfig_V2_5> GetSyncReplicationPoolPairObjects()
        {
            throw new NotSupportedException("Get synchronous replication pool configuration is not supported by this webapi version");
        }

        public override ZebiException NotifyOnChange(NotifyRequest notifyRequest)
        {
            throw new NotSupportedException("Get notify on change is not supported by this data protection agent version");
        }

        #region helper methods

        protected override string FormatUrl(string operation)
        {
            if (string.IsNullOrEmpty(operation) ||
                string.IsNullOrEmpty(m_storageSystemAddress))
            {
                throw new Exception(string.Format(
                    "Unexpected null or empty storage system address or operation, please re-run configuration or setup, address:{0} operation:{1}.",
                    m_storageSystemAddress,
                    operation));
            }

            return string.Format("https://{0}/zebi/api/v1/{1}", m_storageSystemAddress, operation);
        }

        #endregion
    }
}
