/*
 * Targets the v2 web API by overriding FormatUrl, so every operation inherited from
 * StorageSystemV1 is posted under /zebi/api/v2/ instead of v1. It also adds the snapshot
 * disconnect call that v1 rejects. That call serializes the whole DisconnectSnapshotRequest as one
 * argument and deserializes the reply into a DisconnectSnapshotResponse.
 */
using System;

namespace DraleLin
{
    class StorageSystemV2 : StorageSystemV1
    {
        public StorageSystemV2(ZebiConnectionAddress zebiConnectAddress)
            : base(zebiConnectAddress)
        {
        }

        /// <summary>
        /// On failure, the reported m_exception is wrapped and thrown; on success, the deserialized
        /// response replaces the freshly constructed one.
        /// </summary>
        public override DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest disconectRequest)
        {
            DisconnectSnapshotResponse disconnectResult = new DisconnectSnapshotResponse();
            try
            {
                string url = FormatUrl("vssDisconnectSnapshot");
                byte[] requestBytes = m_serializer.SerializeCallBytes(disconectRequest);
                ZebiResult result = HttpPost(url, requestBytes);
                if (null != result.m_exception)
                {
                    throw new ZebiSystemException("Failed disconnecting snapshot(s).", result.m_exception);
                }
                disconnectResult = m_serializer.DeserializeDisconnectSnapshot(result.m_result);
            }
            catch (Exception)
            {
                throw;
            }
            return disconnectResult;
        }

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

            return string.Format("https://{0}/zebi/api/v2/{1}", m_storageSystemAddress, operation);
        }
    }
}
