namespace DraleLin
{
    using System;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Collections.Generic;

    using System.Net.Security;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Basic implementation of the storage system interface, which implements the REST API for zebi
    /// based storage systems.
    /// This is for use with Mivenor Storage Systems
    /// </summary>
    internal abstract partial class StorageSystemBase : IStorageSystem
    {
        /// <summary>
        /// A T-registry host configuration instance used
        /// to load/save storage system settings.
        /// </summary>
        protected HostConfiguration m_configuration;
        /// <summary>
        /// The current connection settings for 
        /// this active storage system proxy/connection instance.
        /// </summary>
        protected String m_storageSystemAddress;
        protected String m_arrayGuid;
        /// <summary>
        /// Set by OpenConnection and cleared by VerifyConnection on failure. When null, the next
        /// OpenConnection(null) goes back to the registry.
        /// </summary>
        protected StorageSystemSetting m_settingLast;
        protected JsonSerializer m_serializer;

        /// <summary>
        /// Open the storage system connection, throw an exception if it could not be
        /// opened correctly via the provided credentials.
        /// </summary>
        /// <param name="settingIn">Optional preset storage system settings (overriding registry settings).</param>
        /// <returns>
        /// The exception.Message property contains the appropriate failure code that can be translated at the C# layer.
        /// This is because C++ exceptions cannot be thrown by or across to CLR exceptions, which are what is detected and
        /// passed up to the top level.
        /// </returns>
        public override StorageSystemSetting OpenConnection(StorageSystemSetting settingIn)
        {
            StorageSystemSetting storageSetting;
            // use the passed setting, else registry default
            if (null != settingIn)
            {
                storageSetting = settingIn;
            }
            else
            {
                StorageSystemSetting settingLast = m_settingLast;

                if (null != settingLast)
                {
                    storageSetting = settingLast;
                }
                else
                {
                    // Reached only when no setting was passed and nothing is cached. The lookup is
                    // keyed by both the stored address and the array guid.
                    storageSetting = m_configuration.MatchStorageSystemAddress(
                        m_storageSystemAddress, m_arrayGuid);
                }
            }

            // The chosen setting is cached here. Later calls to OpenConnection(null) reuse it
            // until VerifyConnection fails and clears it, which forces the next call to look it up
            // in the registry again.
            m_settingLast = storageSetting;

            return storageSetting;
        }

        /// <summary>
        /// Obtain the storage system information and add the values to the provided storage settings for restore or verify accordingly.
        /// </summary>
        /// <param name="setting">The user provided levels of configuration or optionally merged values from registry.</param>
        /// <returns>True if a new connection was created from the array's own settings, false if a registry setting was matched or nothing was found.</returns>
        /// <exception cref="Exception">Provides details about the failures of preconditions or connection error attempts.</exception>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetArrayConnection(StorageSystemSetting setting)
        {
            String arrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            String arrayName = HostConfiguration.TVALUE_UNSUPPORTED;
            String[] properties = null;
            Exception lastException = null;
            List<StorageSystemSetting> discoveredSettings = null;
            StorageSystemSetting verifiedSetting = null;
            String[] values = null;
            String[] hosts = null;
            Exception exception = null;
            StorageSystemFactory factory = null;
            IStorageSystem storage = null;
            // default any waived preconditions
            setting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            setting.ArrayFqdn = HostConfiguration.TVALUE_UNSUPPORTED;
            setting.Version = "v1";

            // Checked after the array fields were reset, so a rejected setting is still left
            // holding the marker values and "v1".
            if (setting.IsDefaultStorageSystem())
            {
                throw new Exception("Default storage system connection is not a supported array wide connection");
            }

            HostConfiguration registry = new HostConfiguration();

            lastException = null;
            verifiedSetting = null;
            // basic connection and collect array name
            try
            {
                VerifyConnection(setting);

                // GetIndexedSystemProperty reads by index, so 0 and 1 below must stay in the same
                // order as this array.
                properties = new string[]{ "INTELLIFLASH_ARRAY_GUID", "INTELLIFLASH_ARRAY_FQDN" };
                values = properties;

                String[] pairs = ListSystemProperties(properties, setting);
                arrayGuid = TMarshal.GetIndexedSystemProperty(0, pairs, setting.ArrayGuid);
                arrayName = TMarshal.GetIndexedSystemProperty(1, pairs, setting.ArrayFqdn);
                setting.ArrayGuid = arrayGuid;
                setting.ArrayFqdn = arrayName;
            }
            catch (Exception e)
            {
                exception = e;
                String message = exception.Message;
                String combined = TMarshal.GetExceptionInnerMessage(exception);
                throw exception;
            }

            try
            {
                // Both values must have been replaced from the unsupported marker by the reads
                // above. Otherwise the throw below is caught and rethrown after the catch.
                if (!setting.ArrayFqdn.Equals(HostConfiguration.TVALUE_UNSUPPORTED)
                    && !setting.ArrayGuid.Equals(HostConfiguration.TVALUE_UNSUPPORTED))
                {
                    hosts = new string[] { setting.ArrayFqdn };
                    discoveredSettings = registry.GetStorageSystemSettings(hosts);
                    // This is true when every lookup failed, and also when the list is empty,
                    // since 0 == 0. In both cases a connection is built from the array's own guid
                    // and FQDN instead.
                    if (registry.GetFailedCount(discoveredSettings) == discoveredSettings.Count)
                    {
                        try
                        {
                            // Not found, therefore try creating from scratch from what the array is telling us as its settings
                            factory = new StorageSystemFactory();
                            // just use the cascaded settings to determine the wide system guid, fqdn
                            storage = factory.Create(setting.ArrayFqdn, setting.ArrayGuid);
                            setting.StorageSystemName = setting.ArrayFqdn;
                            // if this fails it will throw, that is, we did our best to ping this array
                            storage.VerifyConnection(setting);
                            return true;
                        }
                        catch (Exception e)
                        {
                            exception = e;
                            lastException = exception;
                            String message = exception.Message;
                            String combined = TMarshal.GetExceptionInnerMessage(exception);
                        }
                    }

                    // Reached when some registry lookup worked or the attempt above failed. A
                    // match copies only its name into setting.
                    verifiedSetting = registry.GetSuccessfulSetting(discoveredSettings);
                    if (null != verifiedSetting)
                    {
                        setting.StorageSystemName = verifiedSetting.StorageSystemName;
                        return false;
                    }
                }
                else
                {
                    throw new Exception(string.Format(
                        "Array wide attributes are not fully supported by this array {0}",
                        setting.StorageSystemName));
                }
            }
            catch (Exception e)
            {
                exception = e;
                lastException = exception;
                String message = exception.Message;
                String combined = TMarshal.GetExceptionInnerMessage(exception);
            }

            // 
            // Array wide connection cannot be established to this array, or registry settings do not include 
            // any settings that can/will connect per its supported array wide guid/fqdn.
            //
            if (null != lastException)
            {
                throw lastException;
            }

            // Reached only when at least one registry lookup did not fail, none counted as
            // successful, and nothing threw.
            return false;
        }

        /// <summary>
        /// Test connectivity to the provided storage settings.
        /// </summary>
        /// <param name="setting">The user provided levels of configuration or optionally merged values from registry.</param>
        public override void VerifyConnection(StorageSystemSetting setting)
        {
            try
            {
                string[] apis = ListSupportedApiVersions(setting);
                String[] supportedApis;
                try
                {
                    setting.Version = "v1";

                    // Briefly holds every version the array lists, for example "v1,v2,v3".
                    // CheckVersionRangeSupported below narrows it to the ones the agent also
                    // supports.
                    setting.Version = string.Join(",", apis);
                }
                catch (Exception ex)
                {
                    string m = ex.Message;
                }

                supportedApis = new String[] { "v1", "v2" };
                // Example: agent {"v1","v2"} and array {"v2","v3"} give "v2". No overlap, or an
                // empty or null array list, throws.
                setting.Version = CheckVersionRangeSupported(supportedApis, apis);
            }
            catch (Exception)
            {
                // probably storage settings, and unexpected results, tell it we need to refresh next time
                m_settingLast = null;
                // A bare throw keeps the original stack trace for callers.
                throw;
            }
        }

        /// <summary>
        /// Test changes to the connection setting
        /// </summary>
        /// <param name="setting">Connection settings to test, must be valid, or exception thrown.</param>
        /// <param name="updateConfiguration">Update the registry only once validated.</param>
        public override void VerifyConnectionSettings(StorageSystemSetting setting, [MarshalAs(UnmanagedType.U1)] bool updateConfiguration)
        {
            String[] properties = null;
            Exception exception = null;
            String arrayGuid;
            String arrayName;
            String[] values = null;
            // Built before any field of setting is changed below, so the comparison at the end
            // sees the incoming values.
            StorageSystemSetting settingSensitive = new StorageSystemSetting(setting);

            // default if not provided
            if (string.IsNullOrEmpty(setting.ArrayGuid))
            {
                setting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            }

            if (string.IsNullOrEmpty(setting.ArrayFqdn))
            {
                setting.ArrayFqdn = HostConfiguration.TVALUE_UNSUPPORTED;
            }

            if (string.IsNullOrEmpty(setting.Version))
            {
                setting.Version = "v1";
            }

            VerifyConnection(setting);

            // The default storage system keeps the marker values. Property read failures are
            // swallowed so the verified version can still be saved.
            if (!setting.IsDefaultStorageSystem())
            {
                try
                {
                    properties = new string[] { "INTELLIFLASH_ARRAY_GUID", "INTELLIFLASH_ARRAY_FQDN" };
                    values = properties;

                    String[] pairs = ListSystemProperties(properties, setting);
                    arrayGuid = TMarshal.GetIndexedSystemProperty(0, pairs, setting.ArrayGuid);
                    arrayName = TMarshal.GetIndexedSystemProperty(1, pairs, setting.ArrayFqdn);
                    setting.ArrayGuid = arrayGuid;
                    setting.ArrayFqdn = arrayName;
                }
                catch (Exception ex)
                {
                    exception = ex;
                    String message = exception.Message;
                    String combined = TMarshal.GetExceptionInnerMessage(exception);
                }
            }

            if (updateConfiguration)
            {
                // optionally update configuration only if changed
                if (0 != string.Compare(settingSensitive.Version, setting.Version, true)
                    || 0 != string.Compare(settingSensitive.ArrayGuid, setting.ArrayGuid, true))
                {
                    // This only overwrites an entry already stored under this name and never
                    // creates a new one.
                    if (m_configuration.DoesStorageSystemSettingsExist(new String[] { setting.StorageSystemName }))
                    {
                        List<StorageSystemSetting> settings = new List<StorageSystemSetting>();
                        settings.Add(setting);
                        m_configuration.SetStorageSystemSettings(ref settings);
                    }
                }
            }
        }

        public string GetAddress()
        {
            return m_storageSystemAddress;
        }

        protected virtual String FormatUrl(String operation)
        {
            if (!string.IsNullOrEmpty(operation) && !String.IsNullOrEmpty(m_storageSystemAddress))
            {
                return string.Format("https://{0}/zebi/api/v0/{1}", m_storageSystemAddress, operation);
            }
            else
            {
                throw new Exception(string.Format("Unexpected null or empty storage system address or operation, please re-run configuration or setup, address:{0} operation:{1}.", m_storageSystemAddress, operation));
            }
        }

        protected virtual String FormatUrlLocal(String operation)
        {
            if (!string.IsNullOrEmpty(operation) && !String.IsNullOrEmpty(m_storageSystemAddress))
            {
                return string.Format("https://{0}/MivenorDataProtectionAgent/v2/{1}", m_storageSystemAddress, operation);
            }
            else
            {
                throw new Exception(string.Format("Unexpected null or empty storage system address or operation, please re-run configuration or setup, address:{0} operation:{1}.", m_storageSystemAddress, operation));
            }
        }

        protected String CheckVersionRangeSupported(String[] supportedApis, String[] foundApis)
        {
            List<String> matches = new List<String>();
            if (null != foundApis)
            {
                int foundTotal = foundApis.Length;
                if (0 < foundTotal)
                {
                    int i;
                    int j;

                    i = 0;
                    // Results keep the agent's order and spelling. A version the array lists twice
                    // is added twice, for example {"v1","V1"} gives "v1,v1".
                    if (i < supportedApis.Length)
                    {
                        do
                        {
                            String supportedApi = supportedApis[i];

                            j = 0;
                            if (j < foundTotal)
                            {
                                do
                                {
                                    String foundApi = foundApis[j];
                                    if (string.Compare(supportedApi, foundApi, true) == 0)
                                    {
                                        matches.Add(supportedApi);
                                    }

                                    j = j + 1;
                                    foundTotal = foundApis.Length;
                                } while (j < foundTotal);
                            }

                            i = i + 1;
                        } while (i < supportedApis.Length);
                    }

                    if (null != matches
                        && matches.Count > 0)
                    {
                        return string.Join(",", matches.ToArray());
                    }

                    // Array does not have any rest apis matching the agent's
                    throw new Exception(string.Format("Connected to the storage system, but failed to find a supported storage array version, please upgrade the storage array or Windows DPS agent software (supported versions, Storage Array:'{0}', Windows Agent:'{1}').", string.Join(",", foundApis), string.Join(",", supportedApis)));
                }
            }

            // Failed for some other reason, for example, the array reported no versions
            throw new Exception(string.Format("Connected to the storage system, however storage array reported no supported versions, please upgrade the storage array or Windows DPS agent software (supported versions, Storage Array:'', windows Agent:'{0}').", string.Join(",", supportedApis)));
        }

        protected ZebiResult HttpPost(String url, Byte[] paramBytes)
        {
            // This also records the chosen setting as m_settingLast, as a side effect of
            // OpenConnection.
            StorageSystemSetting setting = OpenConnection(null);
            return HttpPost(url, paramBytes, setting);
        }

        protected ZebiResult HttpPost(String url, Byte[] paramBytes, StorageSystemSetting setting)
        {
            ZebiResult result = new ZebiResult();
            HttpWebRequest request = CreateRequest(url, paramBytes, setting);

            Stream requestStream = null;
            HttpWebResponse errorResponse = null;
            try
            {
                requestStream = request.GetRequestStream();
                requestStream.Write(paramBytes, 0, paramBytes.Length);
                requestStream.Flush();
            }
            catch (WebException exception)
            {
                result = ReadResponseFromError(exception, "Failed making an http(s) post request");
            }
            finally
            {
                if (null != requestStream)
                {
                    requestStream.Close();
                }

                if (null != errorResponse)
                {
                    errorResponse.Close();
                }
            }

            // A failure while sending returns before any response is read. m_errorOnPost lets
            // callers tell a send failure from a response failure.
            if (null != result.m_exception)
            {
                result.m_errorOnPost = true;
                return result;
            }

            HttpWebResponse httpResponse = null;
            try
            {
                // HttpWebRequest throws WebException for error status codes, so error bodies
                // arrive through ReadResponseFromError rather than ReadResponse.
                httpResponse = (request.GetResponse() as HttpWebResponse);
                HttpStatusCode httpStatusCode = httpResponse.StatusCode;
                String httpStatusServer = httpResponse.Server;
                result.m_result = ReadResponse(httpResponse);
            }
            catch (WebException exception)
            {
                result = ReadResponseFromError(exception, "Failed reading the http(s) response");
            }
            finally
            {
                if (null != httpResponse)
                {
                    httpResponse.Close();
                }
            }

            return result;
        }

        protected ZebiResult HttpPostLocal(String url, Byte[] paramBytes)
        {
            // Bypasses OpenConnection, so the cached setting is neither read nor replaced.
            StorageSystemSetting setting = new StorageSystemSetting(false, "localhost ", new HostConfiguration().GetServiceCredentials(HostConfiguration.REGKEY_TS_TDPA), string.Empty, string.Empty, "v2");
            return HttpPost(url, paramBytes, setting);
        }

        protected HttpWebRequest CreateRequest(String url, Byte[] paramBytes, StorageSystemSetting setting)
        {
            HttpWebRequest request;
            Exception exception = null;

            request = WebRequest.Create(url) as HttpWebRequest;
            request.ContentType = "application/json";
            request.Method = "POST";

            if (null == setting)
            {
                throw new Exception("Failed to pass valid connection settings for http request");
            }
            else
            {
                NetworkCredential credentials = setting.Credentials;
                String userCredentials = string.Format("{0}:{1}", credentials.UserName, credentials.Password);
                String authorization = Convert.ToBase64String(new UTF8Encoding().GetBytes(userCredentials));
                // Credentials are sent with every request instead of waiting for a 401 challenge.
                // Example: user "u", password "p" gives "u:p", which becomes "Basic dTpw".
                // Non-ASCII characters are UTF-8 encoded before base64.
                request.Headers.Add("Authorization", "Basic" + " " + authorization);
            }

            // This must equal the byte count written to the request stream in HttpPost.
            request.ContentLength = paramBytes.Length;

            // ServicePointManager settings are process-wide and apply to every HTTPS request in
            // the AppDomain, not just this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
            // Set before the registry read, so Tls | Tls12 stays in force if that read throws.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls12;
            try
            {
                HostConfiguration registry = new HostConfiguration();
                // The registry value replaces the default and is cast directly to the enum.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)registry.GetSecurityProtocol(HostConfiguration.REGKEY_TS_TDPA);
            }
            catch (Exception ex)
            {
                exception = ex;
                String message = exception.Message;
                String combined = TMarshal.GetExceptionInnerMessage(exception);
            }

            return request;
        }

        protected String ReadResponse(HttpWebResponse httpResponse)
        {
            StreamReader reader;
            String result = string.Empty;

            // A null response gives an empty string.
            if (httpResponse != null)
            {
                reader = null;
                try
                {
                    reader = new StreamReader(httpResponse.GetResponseStream());
                    result = reader.ReadToEnd();
                }
                finally
                {
                    if (null != reader)
                    {
                        reader.Close();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Formats the credentials as a base64 encoded "user:password" value.
        /// </summary>
        /// <param name="credentials"></param>
        /// <returns></returns>
        protected String FormatCredentials(NetworkCredential credentials)
        {
            String header = string.Format("{0}:{1}", credentials.UserName, credentials.Password);
            return Convert.ToBase64String(new UTF8Encoding().GetBytes(header));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool ValidateServerCertificate(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only when the framework reports no policy errors, so an
            // untrusted chain or a name mismatch fails the request.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
