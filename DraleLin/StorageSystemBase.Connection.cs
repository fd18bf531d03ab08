/*
 * Sets up a client for one array's web API and reports its failures as results rather than raw web
 * errors. The constructor keeps the array address and GUID from the connection address and creates
 * the configuration and JSON serializer that the calls share. ListSupportedApiVersions posts to
 * the array, throws when the result carries an exception, and otherwise deserializes the reply
 * into version strings. ReadResponseFromError turns a WebException into a ZebiResult whose
 * m_exception describes either a connection failure or the array's error reply.
 */
namespace DraleLin
{
    using System;
    using System.IO;
    using System.Net;

    internal abstract partial class StorageSystemBase
    {
        protected StorageSystemBase(ZebiConnectionAddress zebiConnectAddress)
        {
            m_storageSystemAddress = zebiConnectAddress.storageSystemAddress;
            m_arrayGuid = zebiConnectAddress.arrayGuid;
            m_configuration = new HostConfiguration();
            m_serializer = new JsonSerializer();
        }

        /// <summary>
        /// Asks the array which web API versions it serves. The list is version independent, so
        /// it is read from the v0 path whatever client this is.
        /// </summary>
        public override string[] ListSupportedApiVersions(StorageSystemSetting setting)
        {
            string url = string.Format("https://{0}/zebi/api/{1}/listSupportedAPI", m_storageSystemAddress, HostConfiguration.C_WEBAPI_V0);
            // A failed post is reported through m_exception, which must be checked before m_result
            // is deserialized.
            ZebiResult result = HttpPost(url, m_serializer.SerializeCallBytes(), OpenConnection(setting));
            if (null != result.m_exception)
            {
                throw new ZebiSystemException("Failed listing the storage system supported API versions.", result.m_exception);
            }
            return m_serializer.DeserializeStringArray(result.m_result);
        }

        /// <summary>
        /// An error reply carries the array's ZebiExceptionJson; no reply at all is a connection
        /// failure.
        /// </summary>
        protected ZebiResult ReadResponseFromError(WebException exception, string message)
        {
            ZebiResult result = new ZebiResult();
            HttpWebResponse response = exception.Response as HttpWebResponse;
            if (null == response)
            {
                // With no HTTP response there is no body to read, so the WebException becomes the
                // inner exception of a connection exception.
                result.m_exception = new TdpsHttpConnectionException(string.Format("{0}, {1}", message, exception.Message), exception);
                return result;
            }

            try
            {
                string body = ReadResponse(response);
                ZebiExceptionJson zebiException;
                try
                {
                    zebiException = m_serializer.DeserializeZebiExceptionJson(body);
                }
                catch (Exception)
                {
                    // A body that does not deserialize still gives an error record: the raw body,
                    // the numeric status code (404 becomes "404") and the status description.
                    zebiException = new ZebiExceptionJson(body, ((int)response.StatusCode).ToString(), response.StatusDescription);
                }
                ZebiSystemException systemException = new ZebiSystemException(string.Format("{0}, {1}", message, zebiException.message), exception);
                systemException.m_zebiException = zebiException;
                result.m_exception = systemException;
            }
            finally
            {
                // Closing in finally releases the response even when reading the body throws.
                response.Close();
            }
            return result;
        }
    }
}
