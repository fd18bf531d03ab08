/*
 * Adds synchronous replication queries and change notification on top of StorageSystemV2.
 * FormatUrl is not overridden here, so these calls also go to /zebi/api/v2/ paths. The replication
 * calls follow the same pattern as the base classes: serialize, HttpPost, check m_exception,
 * deserialize. NotifyOnChange instead serializes with the generic SerializeCallBytesTemplate and
 * posts through HttpPostLocal rather than HttpPost.
 */
using System;
using System.Collections.Generic;

namespace DraleLin
{
    class StorageSystemV2_5 : StorageSystemV2
    {
        public StorageSystemV2_5(ZebiConnectionAddress zebiConnectAddress)
            : base(zebiConnectAddress)
        {
        }

        #region StorageSystemV2_5 Methods

        public override SyncReplicationStatus_V2_5 GetSyncReplicationStatus(string datasetPath)
        {
            SyncReplicationStatus_V2_5 strm =
                new SyncReplicationStatus_V2_5();
            try
            {
                string url = FormatUrl("getSyncReplicationStatus");
                byte[] requestBytes = m_serializer.SerializeCallBytes(datasetPath);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed getting synchronous replication status for dataset."
                        , result.m_exception);
                }

                strm = m_serializer.DeserializeSyncReplicationStatus(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }

            return strm;
        }

        public override List<SyncReplicationPoolPairConfig_V2_5> GetSyncReplicationPoolPairObjects()
        {
            List<SyncReplicationPoolPairConfig_V2_5> sync_replication_pools =
                new List<SyncReplicationPoolPairConfig_V2_5>();

            try
            {
                string url = FormatUrl("getSyncReplicationPoolPairObjects");
                // The operation takes no arguments, so SerializeCallBytes is called with none; the
                // reply is deserialized into a list of pool-pair configurations.
                byte[] requestBytes = m_serializer.SerializeCallBytes();
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed getting synchronous replication pools for dataset."
                        , result.m_exception);
                }

                sync_replication_pools = m_serializer.DeserializeSyncReplicationPools(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }

            return sync_replication_pools;
        }

        public override ZebiException NotifyOnChange(NotifyRequest notifyRequest)
        {
            ZebiException zebiException = new ZebiException();

            try
            {
                // The operation name starts with an upper-case letter, unlike the other
                // operations, and goes into the URL exactly as written.
                string url = FormatUrl("NotifyOnChange");
                byte[] requestBytes = m_serializer.SerializeCallBytesTemplate<NotifyRequest>(notifyRequest);
                // HttpPostLocal is used instead of HttpPost, but a failure is still reported
                // through m_exception and wrapped the same way.
                ZebiResult result = HttpPostLocal(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed to notify IDPS agent of event.", result.m_exception);
                }
                // On success, the method returns a ZebiException deserialized from the reply as
                // its result value rather than throwing it, so the caller has to inspect it.
                zebiException = m_serializer.DeserializeZebiException(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return zebiException;
        }

        #endregion
    }
}
