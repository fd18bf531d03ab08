using System;

namespace DraleLin
{
    /// <summary>
    /// Creates the storage system client for an array address. The web API version is taken from
    /// the stored connection setting of that array; an array with no stored setting gets the
    /// version 1 client, which is all that verifying a new connection needs.
    /// </summary>
    public class StorageSystemFactory
    {
        public IStorageSystem Create(string address, string arrayGuid)
        {
            ZebiConnectionAddress connectionAddress = new ZebiConnectionAddress(address, arrayGuid);
            string version = String.Empty;
            try
            {
                version = new HostConfiguration().MatchStorageSystemAddress(connectionAddress.storageSystemAddress, connectionAddress.arrayGuid).Version;
            }
            catch (Exception)
            {
            }

            // The stored version is a comma list of the versions both sides support, e.g. "v1,v2".
            string[] versions = (version ?? String.Empty).ToLowerInvariant().Split(',');
            if (0 <= Array.IndexOf(versions, "v2.5"))
            {
                return new StorageSystemV2_5(connectionAddress);
            }
            if (0 <= Array.IndexOf(versions, HostConfiguration.C_WEBAPI_V2))
            {
                return new StorageSystemV2(connectionAddress);
            }
            return new StorageSystemV1(connectionAddress);
        }
    }
}
