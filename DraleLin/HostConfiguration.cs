/*
 * Stores and reads host configuration in the local machine registry: settings for each storage
 * system under the StorageSystems key, SQL Server application logins under their own key, and
 * per-service port and TLS protocol values. The search methods list subkeys and match each one
 * against the caller's addresses, guids or server names through Module1. They return lists in
 * which a lookup that matched nothing, or failed, appears as an entry carrying m_exception instead
 * of as a thrown exception, and GetFailedSetting, GetFailedCount, GetFailedLogin and
 * CountFailedLogins then inspect those lists. Writers first search for existing entries with ".*",
 * delete the matching subkey and rewrite its values, recording each item's failure on the item
 * passed in. The upgrade methods use bit flags and a stored settings version to decide whether
 * HostConfigurationUpgrade must run, and stamp the current file version once it finishes without
 * errors.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Data;
using System.Net;
using System.Security.Principal;
using System.Web.Script.Serialization;
using DraleLin;

namespace DraleLin
{
    /// <summary>
    /// All fields below are public static and not readonly, so any code can reassign them; the
    /// composed path fields are computed once when the type initializes, so reassigning a base
    /// field later does not change REGKEY_TS_SYSTEMSPATH or REGKEY_TS_MSQLPATH.
    /// </summary>
    public class HostConfiguration
    {
        #region Public Constants

        // ==================================================
        // Global Constants
        // --------------------------------------------------

        // Constants a useful when a REST call is not needed because this 
        // computer is not part of a storage system and this value is stored in 
        // registry
        //
        public static string TVALUE_UNSUPPORTED = "VALUE_UNSUPPORTED";
   
        // ==================================================
        // Registry Constants
        // --------------------------------------------------

        public static string REGKEY_TS_SOFTWAREBASE = @"SOFTWARE\Mivenor";
        /// <summary>
        /// Static initializers run in textual order, so REGKEY_TS_SOFTWAREBASE must stay declared
        /// above this line; declared below it, it would still be null here and this path would be
        /// only a backslash.
        /// </summary>
        public static string REGKEY_TS_SOFTWARE = REGKEY_TS_SOFTWAREBASE + @"\";
        public static string REGKEY_TS_SYSTEMS  = "StorageSystems";
        /// <summary>
        /// Resolves to the base key, a backslash and StorageSystems; each storage system is one
        /// subkey of it, named by its address, holding the UserName, Password, Port, Version and
        /// ArrayGuid values.
        /// </summary>
        public static string REGKEY_TS_SYSTEMSPATH = REGKEY_TS_SOFTWARE + REGKEY_TS_SYSTEMS;
        /// <summary>
        /// UserName and Password are written both in storage system subkeys and in login subkeys;
        /// LoginType, AuthenticationType and ServerName are written only for logins, and Port,
        /// Version and ArrayGuid only for storage systems.
        /// </summary>
        public static string REGKEY_TS_USERNAME = "UserName";
        public static string REGKEY_TS_PASSWORD = "Password";
        public static string REGKEY_TS_PORT = "Port";
        public static string REGKEY_TS_VERSION = "Version";
        public static string REGKEY_TS_LOGINTYPE =  "LoginType";
        public static string REGKEY_TS_AUTHENTICATIONYPE = "AuthenticationType";
        public static string REGKEY_TS_SERVERNAME = "ServerName";
        public static string REGKEY_TS_ARRAYGUID = "ArrayGuid";
        /// <summary>
        /// Written as dotted version text directly on REGKEY_TS_SOFTWAREBASE, not on a subkey, by
        /// StampSettingsVersion, and read back by ReadSettingsVersion.
        /// </summary>
        public static string REGKEY_TS_SETTINGSVERSION = "SettingsVersion";
        /// <summary>
        /// Per-service value that holds the port as a string; GetServicePort reads it from the
        /// service's own key.
        /// </summary>
        public static string REGKEY_TS_TDPA_PORT = "TDPA_PORT";
        public static string REGKEY_TS_MSSQLSERVER = "MsSqlServer";
        /// <summary>
        /// Base key for SQL Server application logins, each login being a subkey named by the
        /// normalized server name.
        /// </summary>
        public static string REGKEY_TS_MSQLPATH = REGKEY_TS_SOFTWARE+REGKEY_TS_MSSQLSERVER;
        public static string REGKEY_TS_TDPA = "MivenorDataProtectionAgent";
        /// <summary>
        /// DWORD value on a service key, read by GetSecurityProtocol and written by
        /// SetSecurityProtocol.
        /// </summary>
        public static string REGKEY_TS_SECPROTOCOL = "SecurityProtocol";

        // TLS 1.0 = 192, TLS 1.2 = 3072
        public static int SECURITYPROTOCOL_TLS_10       = (int)(SecurityProtocolType.Tls);
        public static int SECURITYPROTOCOL_TLS_12       = 3072;
        /// <summary>
        /// Combines both bits: 192 | 3072 = 3264, so TLS 1.0 and 1.2 are both enabled;
        /// SECURITYPROTOCOL_TDPS_DEFAULT has the same value and is what GetSecurityProtocol returns
        /// when nothing usable is stored.
        /// </summary>
        public static int SECURITYPROTOCOL_TLS_1012     = SECURITYPROTOCOL_TLS_12 | SECURITYPROTOCOL_TLS_10;
        public static int SECURITYPROTOCOL_OS_DEFAULT   = 0;
        public static int SECURITYPROTOCOL_TDPS_DEFAULT = SECURITYPROTOCOL_TLS_12 | SECURITYPROTOCOL_TLS_10;

        // ==================================================
        // Upgrade Constants
        // --------------------------------------------------

        private const int UPGRADE_FLAG_ATTEMPTED = 1;
        private const int UPGRADE_FLAG_ENTRIES   = 2;
        private const int UPGRADE_FLAG_TESTED    = 4;

        /// <summary>
        /// Returned by UpgradeConfiguration(int) when errors remain; unchecked is needed because
        /// the hex literal exceeds int.MaxValue and is reinterpreted as a negative int.
        /// </summary>
        private const int ERROR_UPGRADE_FAILED = unchecked((int)0x800704B1);

        /// <summary>
        /// Ready-made levels: 1 is attempted only, 3 is attempted plus entries; with level 1,
        /// FindSettingsToUpgrade returns nothing, so only the stored version decides.
        /// </summary>
        public static int UPGRADE_ATTEMPTED   = UPGRADE_FLAG_ATTEMPTED;
        public static int UPGRADE_ENTRIES     = UPGRADE_FLAG_ATTEMPTED | UPGRADE_FLAG_ENTRIES;
        // This is used for testing config upgrade flow, never used for production:
        public static int UPGRADE_ENTRIES_TESTED = UPGRADE_FLAG_ATTEMPTED | UPGRADE_FLAG_ENTRIES | UPGRADE_FLAG_TESTED;

        // ==================================================
        // REST Connectivity Constants
        // --------------------------------------------------

        public static string C_ZEBI_WEBAPI_SUPPORTED = "v1,v2";
        public static string C_DPS_WEBAPI_SUPPORTED  = "v1,v2";

        /// <summary>
        /// ReadSettingValues uses the literal "v1", equal to C_WEBAPI_V1, as the Version of a
        /// storage system key that has none.
        /// </summary>
        public static string C_WEBAPI_V0 = "v0";
        public static string C_WEBAPI_V1 = "v1";
        public static string C_WEBAPI_V2 = "v2";
        public static string C_WEBAPI_V3 = "v3";

        #endregion Public Constants

        #region Public Functions

        // ==================================================
        // Search Host Storage Settings, Mapping
        // -------------------------------------------------

        /// <summary>
        /// Search storage system settings by the array guid provided
        /// </summary>
        /// <param name="seachGuids"></param>
        public List<StorageSystemSetting> GetStorageSystemSettingsByGuid(string[] seachGuids)
        {
            // Same search as by address, except that each criterion is compared with the stored
            // ArrayGuid through Module1.MatchesArrayGuid; the result follows the same failed-entry
            // rules as GetStorageSystemSettingsEx.
            return GetStorageSystemSettingsEx(seachGuids, THostConfigurationSearchType.SEARCH_BY_GUID);
        }

        /// <summary>
        /// Each address is matched against the stored systems through
        /// Module1.MatchesStorageSystemAddress; FindSettingsToUpgrade and SetStorageSystemSettings
        /// pass ".*" here, and a criterion that matches nothing comes back as an entry named by
        /// that criterion with a KeyNotFoundException in m_exception.
        /// </summary>
        public List<StorageSystemSetting> GetStorageSystemSettings(string[] searchSystemAddresses)
        {
            return GetStorageSystemSettingsEx(searchSystemAddresses, THostConfigurationSearchType.SEARCH_BY_ADDRESS);
        }

        /// <summary>
        /// Returns true only when every item was written. An item that fails keeps its exception in
        /// m_exception and the loop moves on, so earlier successful writes stay in place; the list
        /// is passed by ref, but only its items are changed.
        /// </summary>
        public Boolean SetStorageSystemSettings(ref List<StorageSystemSetting> settings)
        {
            RegistryKey systemMachines = null;
            string strPath = null;
            string[] systems = null;
            Int32 intErrors = 0;
            System.Exception exceptionSave = null;
            List<StorageSystemSetting> existingSettings = null;

            try
            {
                // The whole read, delete and write sequence runs inside the ConfigGateKeeper,
                // which is disposed when this block ends, also when an exception leaves it.
                using (ConfigGateKeeper oConfigGuard = new ConfigGateKeeper(this))
                {
                    strPath = HostConfiguration.REGKEY_TS_SYSTEMSPATH;
                    systems = new string[] {".*"};
                    // The existing entries are read once, before any write, so the matching below
                    // sees the registry as it was when the call began; failed entries from that
                    // search are in the list too.
                    existingSettings = GetStorageSystemSettings(systems);
                    for (int iSetting = 0; iSetting < settings.Count; iSetting++)
                    {
                        systemMachines = null;
                        try
                        {
                            // CreateSubKey opens the StorageSystems key writable and creates it on
                            // a first save; the finally block below closes it after each item.
                            systemMachines = Registry.LocalMachine.CreateSubKey(strPath);                    

                            foreach (StorageSystemSetting eSetting in existingSettings)
                            {
                                if (Module1.MatchesStorageSystemAddress(settings[iSetting].StorageSystemName, eSetting))
                                {
                                    // The old subkey is deleted before the new values are written,
                                    // so values the new setting lacks do not linger. A match under
                                    // another name, or a failed entry, leaves no key to delete.
                                    systemMachines.DeleteSubKey(settings[iSetting].StorageSystemName, false);
                                    break;
                                }
                            }

                            // The item's own StorageSystemName becomes the subkey name;
                            // SaveSettingValues throws for a name that ValidateName rejects, and
                            // that lands in the catch below as this item's error.
                            SaveSettingValues(settings[iSetting], ref systemMachines, settings[iSetting].StorageSystemName);

                        }
                        catch (Exception eXceptSave)
                        {
                            // Stored on the item so the caller can find it with GetFailedSetting;
                            // the counter makes the method return false.
                            exceptionSave = eXceptSave;
                            intErrors++;
                            settings[iSetting].m_exception = exceptionSave;
                            continue;
                        }
                        finally
                        {
                            if (null != systemMachines)
                            {
                                systemMachines.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An error outside the per-item handling, for example from the guard or the
                // initial search, is rethrown, so the caller gets the exception instead of false.
                intErrors++;
                throw;
            }
            return (0 == intErrors);
        }

        /// <summary>
        /// Deletes every StorageSystems subkey whose name matches one of the given addresses.
        /// Returns each matched entry, with its values read before deletion, plus one failed entry
        /// for each address that matched nothing or could not be searched.
        /// </summary>
        public List<StorageSystemSetting> RemoveStorageSystemSettings(string[] storageSystemAddresses)
        {
            RegistryKey keySubMachines = null;
            StorageSystemSetting storageSystem = null;
            string[] subkeyName = null;
            System.Exception exceptionRemove = null;
            System.Exception exceptionRead = null;
            System.Exception exceptionDelete = null;
            StorageSystemSetting systemFailed = null;
            List<StorageSystemSetting> listOut = new List<StorageSystemSetting>();
            string strPath = null;

            try
            {
                using (ConfigGateKeeper oGuard = new ConfigGateKeeper(this))
                {
                    foreach (string storageSystemAddress in storageSystemAddresses)
                    {
                        // Assumed failure until a subkey matches; a match clears it, and an error
                        // while opening or listing the key replaces it.
                        exceptionRemove = new System.Collections.Generic.KeyNotFoundException(string.Format("Failed to find address to remove:{0}", storageSystemAddress));
                        keySubMachines = null;
                        strPath = HostConfiguration.REGKEY_TS_SYSTEMSPATH;

                        try
                        {
                            subkeyName = new string[0];
                            // CreateSubKey, not OpenSubKey, so a missing StorageSystems key is
                            // created empty; that yields no names and the address ends as a
                            // not-found entry.
                            keySubMachines = Registry.LocalMachine.CreateSubKey(strPath);
                            if (null != keySubMachines)
                            {
                                subkeyName = keySubMachines.GetSubKeyNames();
                            }
                            for (int iIndex = 0; iIndex < subkeyName.Length; iIndex++)
                            {
                                // Only the name is filled before matching, so the address is
                                // compared with the subkey name alone and not with any stored
                                // value.
                                storageSystem = new StorageSystemSetting();
                                storageSystem.StorageSystemName = subkeyName[iIndex];
                                if (!Module1.MatchesStorageSystemAddress(storageSystemAddress, storageSystem))
                                {
                                    continue;
                                }

                                listOut.Add(storageSystem);
                                exceptionRemove = null;
                                RegistryKey keySubMachine = null;
                                try
                                {
                                    keySubMachine = keySubMachines.OpenSubKey(subkeyName[iIndex]);
                                    // Values are read before deletion so the returned entry
                                    // carries the removed credentials, port and guid; a read error
                                    // is kept on the entry, but deletion still goes ahead.
                                    ReadSettingValues(ref storageSystem, ref keySubMachine);
                                }
                                catch (Exception eXception)
                                {
                                    exceptionRead = eXception;                                                           
                                    storageSystem.m_exception = exceptionRead;
                                }
                                finally
                                {
                                    if (null != keySubMachine)
                                    {
                                        keySubMachine.Close();
                                    }
                                }

                                try
                                {
                                    // ReadSettingValues does not change StorageSystemName, so this
                                    // is the subkey name found above. With true, DeleteSubKey
                                    // throws if the key is already gone, and it also refuses a key
                                    // that has subkeys of its own; either error is stored on the
                                    // entry.
                                    keySubMachines.DeleteSubKey(storageSystem.StorageSystemName, true);
                                }
                                catch (Exception eXception)
                                {
                                    exceptionDelete = eXception;
                                    storageSystem.m_exception = exceptionDelete;
                                }
                            }
                        }
                        catch (Exception eXception)
                        {
                            exceptionRemove = eXception;
                        }
                        finally
                        {
                            if (null != keySubMachines)
                            {
                                keySubMachines.Close();
                            }
                        }

                        // One address may match several subkeys, each added above. A subkey
                        // removed for an earlier address is no longer listed, so a later address
                        // that would have matched only that subkey is reported here as not found.
                        if (null != exceptionRemove)
                        {
                            // Create a storage system entry for the failed removal
                            systemFailed = new StorageSystemSetting();
                            systemFailed.StorageSystemName = storageSystemAddress;
                            systemFailed.m_exception = exceptionRemove;
                            listOut.Add(systemFailed);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return listOut;
        }

        /// <summary>
        /// Checks the host storage settings to see if either a  settings exist 
        /// that match the search criteria given based on the search type
        /// </summary>
        /// <returns> true if settings exist (both not null and not failed)</returns>
        public Boolean DoesStorageSystemSettingsExist(string[] searchSystemAddresses)
        {
            // Any failed entry makes the answer false, a not-found criterion included; an empty
            // result is also false, because GetFailedSetting returns a made-up failed entry for an
            // empty list.
            List<StorageSystemSetting> settings = GetStorageSystemSettingsEx(searchSystemAddresses, THostConfigurationSearchType.SEARCH_BY_ADDRESS);
            if ((null != settings) && (null == GetFailedSetting(settings)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first entry without an error, null when every entry failed, and a new entry
        /// carrying an "Unknown error" exception when the list is null or empty, so callers must
        /// check both for null and for IsFailed.
        /// </summary>
        public StorageSystemSetting GetSuccessfulSetting(List<StorageSystemSetting> settings)
        {
            if ((null != settings) && (settings.Count > 0))
            {
                foreach (StorageSystemSetting setting in settings)
                {
                    if (setting.IsFailed())
                    {
                        continue;
                    }
                    return setting;
                }
                return null;
            }
            StorageSystemSetting settingUnknown = new StorageSystemSetting();
            settingUnknown.m_exception = new Exception("Unknown error");
            return settingUnknown;
        }
        /// <summary>
        /// Mirror of GetSuccessfulSetting: the first failed entry, null when none failed, and a
        /// made-up failed entry for a null or empty list. A null result therefore means success
        /// only when the list had entries.
        /// </summary>
        public StorageSystemSetting GetFailedSetting(List<StorageSystemSetting> settings)
        {
            if ((null != settings) && (settings.Count > 0))
            {
                foreach (StorageSystemSetting setting in settings)
                {
                    if (!setting.IsFailed())
                    {
                        continue;
                    }
                    return setting;
                }
                return null;
            }
            StorageSystemSetting settingUnknown = new StorageSystemSetting();
            settingUnknown.m_exception = new Exception("Unknown error");
            return settingUnknown;
        }

        /// <summary>
        /// Unlike GetFailedSetting, a null or empty list counts as zero failures;
        /// MatchStorageSystemAddress relies on these counts to choose its fallbacks.
        /// </summary>
        public int GetFailedCount(List<StorageSystemSetting> settings)
        {
            if ((null != settings) && (settings.Count > 0))
            {
                int nFailed = 0;
                foreach (StorageSystemSetting setting in settings)
                {
                    if (setting.IsFailed())
                    {
                        nFailed++;
                    }
                }
                return nFailed;
            }

            return 0;
        }

        // ==================================================
        // Search Host Application Logins
        // --------------------------------------------------

        public List<ApplicationLogin> GetApplicationLogins(ApplicationLoginType loginType, string[] serverNames)
        {
            // For each server name, every login subkey under the base key of loginType is read and
            // compared with Module1.MatchesServerName. Each match is added, and a name that
            // matched nothing is added as a failed login built from the name and its error. For a
            // non-SqlServer type, GetApplicationBaseKey throws out of the method as soon as
            // serverNames has an element.
            RegistryKey keyLogins = null;
            RegistryKey keyLogin = null;
            System.Exception exception = null;
            System.Exception exceptionFailed = null;
            string value = null;
            string[] subkeys = null;
            ApplicationLogin login = null;
            ApplicationLogin loginFailed = null;
            List<ApplicationLogin> applicationLogins = new List<ApplicationLogin>();

            try
            {
                foreach (string serverName in serverNames)
                {
                    exceptionFailed = new System.Collections.Generic.KeyNotFoundException(string.Format("Unable to find the application login '{0}' in the configuration (registry) in order to get authentication settings. Please re-run configuration utility and retry.", serverName));
                    value = GetApplicationBaseKey(loginType);
                    keyLogins = null;
                    try
                    {
                        subkeys = new string[0];
                        // OpenSubKey does not create the key, so a missing login base key leaves
                        // the subkey list empty and every name ends as not found.
                        keyLogins = Registry.LocalMachine.OpenSubKey(value);
                        if (null != keyLogins)
                        {
                            subkeys = keyLogins.GetSubKeyNames();
                        }
                        for (int iIndex = 0; iIndex < subkeys.Length; iIndex++)
                        {
                            login = new ApplicationLogin();
                            keyLogin = null;
                            try
                            {
                                keyLogin = keyLogins.OpenSubKey(subkeys[iIndex]);
                                // ReadLoginValues returns a new object, so login holds the stored
                                // values only when the read succeeds; the match is made against
                                // that object, not against the subkey name.
                                login = ReadLoginValues(keyLogin);
                                if (Module1.MatchesServerName(serverName, login))
                                {
                                    applicationLogins.Add(login);
                                    exceptionFailed = null;
                                }
                            }
                            catch (Exception eXception)
                            {
                                // Until a match is found, a read error replaces the pending
                                // not-found exception, so a name that never matches reports the
                                // last read error. Once a match has cleared it, a later error is
                                // put on that iteration's login object instead.
                                exception = eXception;
                                if (null != exceptionFailed)
                                {
                                    exceptionFailed = exception;
                                }
                                else
                                {
                                    login.m_exception = exception;
                                }
                                continue;
                            }
                            finally
                            {
                                if (null != keyLogin)
                                {
                                    keyLogin.Close();
                                }
                            }
                        }
                    }
                    catch (Exception eXception)
                    {
                        exception = eXception;
                        exceptionFailed = exception;
                    }
                    finally
                    {
                        if (null != keyLogins)
                        {
                            keyLogins.Close();
                        }
                    }

                    // Worked case: names {"a", "b"} where only "a" matches a stored login give
                    // [login of a, failed login for b].
                    if (null != exceptionFailed)
                    {
                        loginFailed = new ApplicationLogin(serverName, exceptionFailed);
                        applicationLogins.Add(loginFailed);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return applicationLogins;
        }
        
        /// <summary>
        /// Writes each login as a subkey named by Module1.NormalizeName of its server name,
        /// replacing a matching existing subkey. Returns true only if every login was written, with
        /// each login's error stored in its m_exception; the existing logins are read once, with
        /// ".*", before any write.
        /// </summary>
        public Boolean SetApplicationLogins(ApplicationLoginType loginType, ref List<ApplicationLogin> logins)
        {
            RegistryKey keyLogins = null;
            RegistryKey keyLogin = null;
            string strPath = GetApplicationBaseKey(loginType);
            string[] anyTarget = new string[] { ".*" };
            System.Exception exceptionSave = null;
            Int32 intErrors = 0;
            string strPassword = null;


            try
            {
                // Failed entries in this list, such as the not-found entry produced when nothing
                // is stored, are skipped by the IsSuccess check below.
                List<ApplicationLogin> existingLogins = GetApplicationLogins(loginType, anyTarget);

                for (int iIndex = 0; iIndex < logins.Count; iIndex++)
                {
                    keyLogin = null;
                    keyLogins = null;

                    try
                    {
                        keyLogins = Registry.LocalMachine.CreateSubKey(strPath);

                        foreach (ApplicationLogin eLogin in existingLogins)
                        {
                            if (!eLogin.IsSuccess())
                            {
                                continue;
                            }
                            if (Module1.MatchesServerName(logins[iIndex].ServerName, eLogin))
                            {
                                // Deletes by the normalized name of the new login, with
                                // throwOnMissing true; if the matching stored login sits under
                                // another subkey name this throws, and the login is recorded as
                                // failed without being written.
                                keyLogins.DeleteSubKey(Module1.NormalizeName(logins[iIndex].ServerName), true);
                                break;
                            }
                        }

                        // CreateSubKey opens the key if it still exists, so its values are
                        // overwritten in place when no match was deleted.
                        keyLogin = keyLogins.CreateSubKey(Module1.NormalizeName(logins[iIndex].ServerName));
                        EncryptPassword ep = new EncryptPassword();
                        // Only the encrypted form is stored; ReadLoginValues turns it back with
                        // Decrypt20.
                        strPassword = ep.Encrypt(logins[iIndex].Credentials.Password);
                            
                        keyLogin.SetValue(REGKEY_TS_USERNAME, logins[iIndex].Credentials.UserName, RegistryValueKind.String);
                        keyLogin.SetValue(REGKEY_TS_PASSWORD, strPassword, RegistryValueKind.String);
                        keyLogin.SetValue(REGKEY_TS_SERVERNAME, logins[iIndex].ServerName, RegistryValueKind.String);
                        // The enums are stored as DWORDs so that ReadLoginValues can cast them
                        // back through int; a string value there would fail that cast.
                        keyLogin.SetValue(REGKEY_TS_LOGINTYPE, (int)logins[iIndex].LoginType, RegistryValueKind.DWord);
                        keyLogin.SetValue(REGKEY_TS_AUTHENTICATIONYPE, (int)logins[iIndex].Authentication, RegistryValueKind.DWord);
                    }
                    catch (Exception eXception)
                    {
                        exceptionSave = eXception;
                        intErrors++;
                        logins[iIndex].m_exception = exceptionSave;
                        continue;
                    }
                    finally
                    {
                        if (null != keyLogin)
                        {
                            keyLogin.Close();
                        }

                        if (null != keyLogins)
                        {
                            keyLogins.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                intErrors++;
                throw;
            }
            return (0 == intErrors);
        }
        
        /// <summary>
        /// Removes every login subkey whose stored values match one of the server names. Unlike
        /// storage system removal, a login whose values cannot be read is reported, matched through
        /// its normalized subkey name, but is never deleted.
        /// </summary>
        public List<ApplicationLogin> RemoveApplicationLogins(ApplicationLoginType loginType, string[] serverNames)
        {
            RegistryKey keyLogins = null;
            RegistryKey keyLogin = null;
            string[] subkeyNames = null;
            ApplicationLogin login = null;
            ApplicationLogin failedLogin = null;
            System.Exception exceptionRemove = null;
            System.Exception exceptionFailed = null;
            System.Exception exceptionDelete = null;
            string strServerName = null;
            string strPath = null;

            subkeyNames = null;
            login = null;
            keyLogins = null;
            exceptionFailed = null;
            exceptionDelete = null;
            failedLogin = null;

            List<ApplicationLogin> listOut = new List<ApplicationLogin>();
            try
            {
                foreach (string serverName in serverNames)
                {
                    exceptionRemove = new System.Collections.Generic.KeyNotFoundException(string.Format("Failed to find login to remove:{0}", serverName));
                    keyLogins = null;
                strPath = GetApplicationBaseKey(loginType);

                    try
                    {
                        subkeyNames = new string[0];
                        // CreateSubKey creates the base key if it is missing, which leaves no
                        // subkeys and so one not-found entry for each name.
                        keyLogins = Registry.LocalMachine.CreateSubKey(strPath);
                        if (null != keyLogins)
                        {
                            subkeyNames = keyLogins.GetSubKeyNames();
                        }
                        for (int iIndex = 0; iIndex < subkeyNames.Length; iIndex++)
                        {
                            strServerName = subkeyNames[iIndex];
                            login = new ApplicationLogin();
                            keyLogin = null;

                            try
                            {
                                keyLogin = keyLogins.OpenSubKey(strServerName);
                                login = ReadLoginValues(keyLogin);
                            }
                            catch (Exception eXception)
                            {
                                exceptionFailed = eXception;
                                // The read failed, so the normalized subkey name serves as
                                // ServerName, letting the entry still be matched and reported.
                                login.ServerName = Module1.NormalizeName(strServerName);
                                login.m_exception = exceptionFailed;
                            }
                            finally
                            {
                                if (null != keyLogin)
                                {
                                    keyLogin.Close();
                                }
                            }
                            
                            if (!Module1.MatchesServerName(serverName, login))
                            {
                                continue;
                            }

                            listOut.Add(login);
                            exceptionRemove = null;
                            // An unreadable login stays in the registry and in the output, with
                            // its read error.
                            if (!login.IsSuccess())
                            {
                                continue;
                            }
                            try
                            {
                                // Deletes by the raw subkey name, not by the stored ServerName, so
                                // the key that was actually read is the one removed.
                                keyLogins.DeleteSubKey(strServerName, true);
                            }
                            catch (Exception eXception)
                            {
                                exceptionDelete = eXception;
                                login.m_exception = exceptionDelete;
                            }
                        }
                    }
                    catch (Exception eXception)
                    {
                        exceptionRemove = eXception;
                    }
                    finally
                    {
                        if (null != keyLogins)
                        {
                            keyLogins.Close();
                        }
                    }

                    if (null != exceptionRemove)
                    {
                        // Create a login entry for the failed removal
                        failedLogin = new ApplicationLogin(serverName, exceptionRemove);
                        listOut.Add(failedLogin);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return listOut;
        }

        /// <summary>
        /// Returns the first login that is not a success, null if all succeeded, and a made-up
        /// failed login for a null or empty list.
        /// </summary>
        public ApplicationLogin GetFailedLogin(List<ApplicationLogin> logins)
        {
            if ((null != logins) && (logins.Count > 0))
            {
                foreach (ApplicationLogin login in logins)
                {
                    if (login.IsSuccess())
                    {
                        continue;
                    }
                    return login;
                }
                return null;
            }
            return new ApplicationLogin("Unknown Server", new Exception("Unknown error, invalid null-empty list of logins passed"));
        }

        /// <summary>
        /// A null or empty list gives zero, unlike GetFailedLogin.
        /// </summary>
        public int CountFailedLogins(List<ApplicationLogin> logins)
        {
            if ((null != logins) && (logins.Count > 0))
            {
                int nFailed = 0;
                foreach (ApplicationLogin login in logins)
                {
                    if (login.IsSuccess())
                    {
                        continue;
                    }
                    nFailed++;
                }
                return nFailed;
            }

            return 0;
        }

        /// <summary>
        /// Finds the setting for a storage system by falling back in order: the address, then the
        /// array guid, then the default storage system address. Each stage runs only while the
        /// current result holds a failed entry; if all fail, the failed entry from the stage before
        /// the default-address search supplies the inner exception.
        /// </summary>
        public StorageSystemSetting MatchStorageSystemAddress(string stroageSystemAddressIn, string arrayGuidIn)
        {
            List<StorageSystemSetting> aSystems = new List<StorageSystemSetting>();
            // Starts as a failed placeholder, so an address for which IsOfHostType is true skips
            // the address search, still counts as a failure, and moves on to the guid search.
            StorageSystemSetting aSetting = new StorageSystemSetting(stroageSystemAddressIn, new System.Collections.Generic.KeyNotFoundException("Unable to find the storage system in the configuration in order to get authentication settings. Please re-run configuration utility and retry."));
            aSystems.Add(aSetting);
            if (!MivenorUtilities.IsOfHostType(stroageSystemAddressIn))
            {
                aSystems = GetStorageSystemSettings(new string[] { stroageSystemAddressIn});
            }
            // Trace: the address search finds nothing, so its not-found entry counts as one
            // failure; if IsOfHostType is false for the guid and the guid is not
            // TVALUE_UNSUPPORTED, the guid search result replaces aSystems.
            if (0 != GetFailedCount(aSystems))
            {
                aSetting = GetFailedSetting(aSystems);
                if (!MivenorUtilities.IsOfHostType(arrayGuidIn) && (0 != arrayGuidIn.CompareTo(TVALUE_UNSUPPORTED)))
                {
                    aSystems = GetStorageSystemSettingsByGuid(new string[] {arrayGuidIn});
                    if (null == aSetting)
                    {
                        aSetting = GetFailedSetting(aSystems);
                    }
                }
            }
            
            if (0 != GetFailedCount(aSystems))
            {
                aSetting = GetFailedSetting(aSystems);
                // Last fallback: the address returned by
                // StorageSystemSetting.GetDefaultStorageSystemAddress.
                aSystems = GetStorageSystemSettings(new string[] { StorageSystemSetting.GetDefaultStorageSystemAddress() });
                if (null == aSetting)
                {
                    aSetting = GetFailedSetting(aSystems);
                }
            }

            if (0 != GetFailedCount(aSystems))
            {
                throw new Exception (string.Format("Failed to find the storage array login credentials in the host configuration for the storage system:'{0}{1}', please re-run configuration or setup. ", stroageSystemAddressIn, arrayGuidIn), aSetting.m_exception);
            }

            // Reached only when no entry failed. The entry named by the address is returned, else
            // the first one.
            return aSystems.Find(s => 0 == string.Compare(s.StorageSystemName, stroageSystemAddressIn, true)) ?? aSystems[0];
        }

        /// <summary>
        /// Reads the port from the service's key under the base software key, trying serviceName as
        /// given and then the key name from ConvertServiceIntoKey. The value must be a string of
        /// digits, such as "8443" giving 8443; an absent value reads as an empty string, which
        /// Convert.ToInt32 rejects with a FormatException, and when neither key exists, reading
        /// from the null key throws. These errors reach the caller.
        /// </summary>
        public int GetServicePort(string serviceName)
        {
            string strRegitryPath = null;
            RegistryKey registryKeySettings = null;
            string regValue = null;
            int intPort;

            intPort = 0;
            registryKeySettings = null;
            try
            {
                strRegitryPath = REGKEY_TS_SOFTWARE + serviceName;
                registryKeySettings = Registry.LocalMachine.OpenSubKey(strRegitryPath);
                if (null == registryKeySettings)
                {
                    strRegitryPath = MivenorUtilities.ConvertServiceIntoKey(serviceName);
                    strRegitryPath = REGKEY_TS_SOFTWARE + strRegitryPath;
                    registryKeySettings = Registry.LocalMachine.OpenSubKey(strRegitryPath);
                }
                regValue = (String)registryKeySettings.GetValue(REGKEY_TS_TDPA_PORT, String.Empty);

                intPort = System.Convert.ToInt32(regValue);

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (null != registryKeySettings)
                {
                    registryKeySettings.Close();
                }
            }

            return intPort;
        }

        /// <summary>
        /// The account that signs in to the service: the UserName and Password values of the
        /// service's key, the password encrypted as every stored password is. A missing value
        /// reads as the built-in account, Admin and PASSWORD_PLACEHOLDER.
        /// </summary>
        public NetworkCredential GetServiceCredentials(string serviceName)
        {
            // Only the key named directly by serviceName is read, with no ConvertServiceIntoKey
            // fallback; a missing key gives null, which the using statement accepts, and both
            // values then take their fallbacks.
            using (RegistryKey registryKeySettings = Registry.LocalMachine.OpenSubKey(REGKEY_TS_SOFTWARE + serviceName))
            {
                string userName = null == registryKeySettings ? null : (string)registryKeySettings.GetValue(REGKEY_TS_USERNAME);
                string password = null == registryKeySettings ? null : (string)registryKeySettings.GetValue(REGKEY_TS_PASSWORD);
                return new NetworkCredential(userName ?? "Admin", null == password ? "PASSWORD_PLACEHOLDER" : new EncryptPassword().Decrypt20(password));
            }
        }

        // Upgrade Functions

        public Boolean IsUpgradeNeeded(int upgradeLevel)
        {
            Boolean needsUpgrade = false;
            Boolean needsContinue;
            THostUpgradeLevel enumLevel = (THostUpgradeLevel)upgradeLevel;

            needsUpgrade = false;
            try
            {
                // First level check, just look to see if we have any
                // settings to upgrade
                needsContinue = false;
                needsContinue = !(0 == FindSettingsToUpgrade(upgradeLevel).Count);
                needsUpgrade = needsContinue;
            }
            catch (Exception eXception)
            {
                eXception.ToString();
            }

            try
            {
                // Second level check, if nothing found needing upgrade,
                // compare the settings version in the registry with the latest version:
                if (!needsUpgrade && (0 != (((int)enumLevel) & UPGRADE_FLAG_ATTEMPTED)))
                {
                    Version verSettings;
                    Version verLatest;

                    verLatest = Module1.GetFileVersion();
                    // ReadSettingsVersion returns null when the base key is missing or the text
                    // does not parse, and a null makes this check answer false.
                    verSettings = ReadSettingsVersion();
                    // Back-level versions should upgrade:
                    if ((null != verSettings) && (null != verLatest) && (verSettings.CompareTo(verLatest) < 0))
                    {
                        needsContinue = true;
                    }
                    else
                    {
                        needsContinue = false;
                    }
                    needsUpgrade = needsContinue;
                }
            }
            catch (Exception eXception)
            {
                eXception.ToString();
            }


            return needsUpgrade;
        }

        /// <summary>
        /// Returns the non-failed, non-default storage system entries that the level selects, keyed
        /// by StorageSystemDescription; level 1 returns an empty dictionary at once. Trace: level 3
        /// has the entries bit without the tested bit, so only entries with an empty ArrayGuid are
        /// taken; level 7, or any level without the entries bit, takes them all.
        /// </summary>
        public Dictionary<string, StorageSystemSetting> FindSettingsToUpgrade(int upgradeLevel)
        {
            THostUpgradeLevel enumLevel = (THostUpgradeLevel)upgradeLevel;
            Dictionary<string, StorageSystemSetting> dictReturn = new Dictionary<string, StorageSystemSetting>();

            if (UPGRADE_FLAG_ATTEMPTED == upgradeLevel)
            {
                return dictReturn;
            }
            try
            {
                // Find and save any setting registry entries that match
                // the criteria given by the host upgrade level
                foreach (StorageSystemSetting setting in GetStorageSystemSettings(new string[] { ".*" }))
                {
                    if (setting.IsFailed() || setting.IsDefaultStorageSystem())
                    {
                        // The default set-up upon unsuccessfully finding a setting
                        // need not be upgraded.
                        continue;
                    }

                    // Accept the setting to be upgraded only if...
                    // a) the tested level is requested, or
                    // b) entries are not requested, or
                    // c) it has no array guid defined yet
                    if ((0 != (((int)enumLevel) & UPGRADE_FLAG_TESTED))
                     || (0 == (((int)enumLevel) & UPGRADE_FLAG_ENTRIES))
                     || (string.IsNullOrEmpty(setting.ArrayGuid)))
                    {
                        // Dictionary.Add throws on a second entry with the same description; the
                        // catch below then ends the scan, and the entries collected so far are
                        // returned.
                        dictReturn.Add(setting.StorageSystemDescription, setting);
                    }
                }        
            }
            catch (Exception eXception)
            {
                eXception.ToString();
            }
            return dictReturn;
        }

        /// <summary>
        /// Throws for a null progress object. Otherwise it runs HostConfigurationUpgrade only when
        /// IsUpgradeNeeded agrees for the progress level, and stamps the settings version only if
        /// progress then reports no errors, so an upgrade that had errors can be detected again by
        /// the version check.
        /// </summary>
        public void UpgradeConfiguration(HostConfigurationUpgradeProgress progress)
        {
            System.Diagnostics.Stopwatch watchTimed = System.Diagnostics.Stopwatch.StartNew();

            if (null == progress)
            {
                throw new Exception("Invalid progress parameter passed");
            }
            if (IsUpgradeNeeded(progress.GetUpgradeLevel()))
            {
                HostConfigurationUpgrade hostUpgrade = new HostConfigurationUpgrade(this, progress);
                hostUpgrade.UpgradeSettings();
                if (0 == progress.GetErrors(false).Count)
                {
                    StampSettingsVersion();
                }
                watchTimed.Stop();
                System.TimeSpan timeTaken = watchTimed.Elapsed;
                timeTaken.ToString();
            }
        }

        /// <summary>
        /// Returns 0, or ERROR_UPGRADE_FAILED when the progress object holds errors after the
        /// upgrade.
        /// </summary>
        public int UpgradeConfiguration(int upgradeLevel)
        {
            int retVal = 0;
            HostConfigurationUpgradeProgress progress = new HostConfigurationUpgradeProgress(false, upgradeLevel);

            UpgradeConfiguration(progress);
            retVal = (0 == progress.GetErrors(true).Count) ? retVal : ERROR_UPGRADE_FAILED;
            return retVal;
        }

        /// <summary>
        /// Looks up the service key in the same two ways as GetServicePort and returns its
        /// SecurityProtocol DWORD. A missing key, a missing value or a value that is not a DWORD
        /// all give SECURITYPROTOCOL_TDPS_DEFAULT, 3264; only errors from opening the keys are
        /// rethrown.
        /// </summary>
        public int GetSecurityProtocol(string serviceName)
        {
            string strRegPath = null;
            RegistryKey registryKeySettings = null;
            int prot = HostConfiguration.SECURITYPROTOCOL_TDPS_DEFAULT;
            string strPath = null;

            try
            {
                strRegPath = HostConfiguration.REGKEY_TS_SOFTWARE + serviceName;
                registryKeySettings = Registry.LocalMachine.OpenSubKey(strRegPath);
                if (null == registryKeySettings)
                {
                    strPath = MivenorUtilities.ConvertServiceIntoKey(serviceName);
                    strRegPath = HostConfiguration.REGKEY_TS_SOFTWARE + strPath;
                    registryKeySettings = Registry.LocalMachine.OpenSubKey(strRegPath);
                }

                try
                {
                    if (null != registryKeySettings)
                    {
                        // The cast to int works only for a DWORD value; a string stored here
                        // throws InvalidCastException, which the catch below turns into the
                        // default.
                        prot = (int)registryKeySettings.GetValue(REGKEY_TS_SECPROTOCOL, HostConfiguration.SECURITYPROTOCOL_TDPS_DEFAULT);
                    }
                }
                catch (Exception eXception)
                     {
                    eXception.ToString();
                     }

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (null != registryKeySettings)
                {
                    registryKeySettings.Close();
                }
            }

            return prot;
        }

        /// <summary>
        /// Writes the protocol as a DWORD under the service key, for example 3072 for TLS 1.2 alone
        /// or 3264 for both versions. CreateSubKey creates the key named by serviceName when it is
        /// absent, so the ConvertServiceIntoKey path is tried only when CreateSubKey returns null.
        /// </summary>
        public void SetSecurityProtocol(string serviceName, int securityProtocol)
        {
            string strRegPath = null;
            RegistryKey registryKeySettings = null;
            string strLowerServiceName = null;
            string strPath = null;
            
            try
            {
                strRegPath = HostConfiguration.REGKEY_TS_SOFTWARE + serviceName;
                registryKeySettings = Registry.LocalMachine.CreateSubKey(strRegPath);
                if (null == registryKeySettings)
                {
                    strLowerServiceName = MivenorUtilities.ConvertServiceIntoKey(serviceName);
                    strPath = HostConfiguration.REGKEY_TS_SOFTWARE + strLowerServiceName;
                    registryKeySettings = Registry.LocalMachine.OpenSubKey(strPath);
                }

                registryKeySettings.SetValue(REGKEY_TS_SECPROTOCOL, securityProtocol, RegistryValueKind.DWord);
                
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (null != registryKeySettings)
                {
                    registryKeySettings.Close();
                }
            }
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// Runs before a storage system subkey is created, so a name that ValidateName rejects
        /// never becomes a key.
        /// </summary>
        private void CheckStorageSystemAddressValid(string value)
        {
            if (!ValidateName.IsStorageSystemNameValid(value))
            {
                throw new Exception(string.Format("Configuration Storage System Address [{0}] must be a valid IPV4 or DNS or COMPUTER name.", value));
            }
        }

        /// <summary>
        /// 
        /// getStorageSystemEx since we use the same logic to search for specific storage system
        /// by address but also by GUID
        /// 
        /// </summary>
        /// <param name="searchCriteria"></param>
        /// <param name="searchType"></param>
        private List<StorageSystemSetting> GetStorageSystemSettingsEx(string[] searchCriteria, THostConfigurationSearchType searchType)
        {
            // For each criterion, the StorageSystems subkeys are listed, every subkey's values are
            // read, and the setting is compared by address or by guid. Matches go into one
            // dictionary keyed by StorageSystemName, so a system matched by several criteria is
            // returned once, and a criterion with no match adds a failed entry keyed and named by
            // the criterion text. The list order follows dictionary enumeration, not the order of
            // the criteria.
            RegistryKey keySystems = null;
            RegistryKey keySystem = null;
            StorageSystemSetting systemSetting = null;
            StorageSystemSetting systemFailed = null;
            string value = null;
            string[] subkeys = null;
            System.Exception exceptionFailed = null;
            System.Exception exception = null;
            List<StorageSystemSetting> allSettings = null;
            Boolean matchesCriteria = false;
            Dictionary<string, StorageSystemSetting> dictSystems = new Dictionary<string, StorageSystemSetting>();

            try
            {
                // Add the default server address to each criteria, thus it is
                // returned anyway.
                //
                searchCriteria = Module1.RemoveDuplicateSearchCriteria(searchCriteria, dictSystems);

                // Obtain the subkey for each "target" storage system
                //
                foreach (string subkeyDesiredSystem in searchCriteria)
                {
                    // Reset for each criterion, so the no-match test below concerns only the
                    // current criterion.
                    allSettings = new List<StorageSystemSetting>();
                    
                    // Pending not-found error for this criterion; unlike in the other searches a
                    // match does not clear it, but it is used only when nothing matched.
                    exceptionFailed = new System.Collections.Generic.KeyNotFoundException(string.Format("Unable to find the storage system '{0}' in the configuration (registry) in order to get authentication settings. Please re-run configuration utility and retry.", subkeyDesiredSystem));
                    keySystems = null;
                    value = HostConfiguration.REGKEY_TS_SYSTEMSPATH;

                    try
                    {
                        subkeys = new string[0];
                        keySystems = Registry.LocalMachine.OpenSubKey(value);
                        if (null != keySystems)
                        {
                            subkeys = keySystems.GetSubKeyNames();
                        }
                        // Find the value subkeys one by one listed within the key that matches
                        // the argument.
                        matchesCriteria = false;
                        for (int iIndex = 0; iIndex < subkeys.Length; iIndex++)
                        {
                            matchesCriteria = false;
                            systemSetting = new StorageSystemSetting();
                            systemSetting.StorageSystemName = subkeys[iIndex];
                            keySystem = null;
                            try
                            {
                                keySystem = keySystems.OpenSubKey(subkeys[iIndex]);
                                // Values are read before matching so a search by guid can compare
                                // the stored ArrayGuid; a subkey that cannot be read is skipped,
                                // and its error becomes the criterion's pending error.
                                ReadSettingValues(ref systemSetting, ref keySystem);
                        switch (searchType)
                        {
                            case (THostConfigurationSearchType.SEARCH_BY_ADDRESS):
                                matchesCriteria = Module1.MatchesStorageSystemAddress(subkeyDesiredSystem, systemSetting);
                                break;
                            case (THostConfigurationSearchType.SEARCH_BY_GUID):
                                matchesCriteria = Module1.MatchesArrayGuid(subkeyDesiredSystem, systemSetting);
                                break;
                            default:
                                // This throw lands in the per-subkey catch, so an unknown search
                                // type yields failed entries carrying this exception, not an
                                // exception thrown to the caller.
                                throw new Exception("Unexpected search type getting storage array connection settings");
                        }

                        if (matchesCriteria)
                        {
                            allSettings.Add(systemSetting);
                        }                    
                    }
                    catch (Exception eXception)
                    {
                        exception = eXception;
                        if (matchesCriteria)
                        {
                            systemSetting.m_exception = exception;
                        }
                        exceptionFailed = exception;
                        continue;
                    }
                    finally
                    {
                        if (null != keySystem)
                        {
                            keySystem.Close();
                        }   
                    }

                        } // End foreach subkey
                        
                    // Record the actual storage systems we are retrieving since may be more than one of
                    // the specific criteria
                    foreach (StorageSystemSetting setting in allSettings)
                    {
                        // Keyed by subkey name, so a later criterion that matches the same system
                        // replaces the entry with an equal one read afresh.
                        dictSystems[setting.StorageSystemName] = setting;
                    }


                    }
                    catch (Exception eXception)
                    {
                        exception = eXception;
                        exceptionFailed = exception;
                    }
                    finally
                    {
                        if (null != keySystems)
                        {
                            keySystems.Close();
                        }
                    }


                    // Check if this machine was not added, if so add it to the 
                    // results to show that there is no storage system but failed
                    if ((null != exceptionFailed) && (0 == allSettings.Count))
                    {
                        systemFailed = new StorageSystemSetting();
                        systemFailed.StorageSystemName = subkeyDesiredSystem;
                        systemFailed.m_exception = exceptionFailed;

                        dictSystems[subkeyDesiredSystem] = systemFailed;
                    }

                } // End foreach storage system

            } 
            catch (Exception)
            {
                throw;
            }
            return new List<StorageSystemSetting>(dictSystems.Values);
        }

        /// <summary>
        /// Builds a login from a login subkey, which must not be null: the user name, the password
        /// decrypted with Decrypt20, and LoginType and AuthenticationType, which default to 1 when
        /// absent. Missing string values read as empty; a LoginType or AuthenticationType stored as
        /// anything other than a DWORD fails the int cast, and that exception reaches the caller,
        /// which records it.
        /// </summary>
        private ApplicationLogin ReadLoginValues(RegistryKey subkeyLogin)
        {
            ApplicationLogin login = new ApplicationLogin();
            string username = null;
            string passwordEncrypt = null;
            EncryptPassword encryptPassword = null;

            username = null;
            passwordEncrypt = null;
            encryptPassword = null;

            login = new ApplicationLogin();
            try
            {
                // Reading the registry entries
                username = (String)subkeyLogin.GetValue(REGKEY_TS_USERNAME, String.Empty);
                passwordEncrypt = (String)subkeyLogin.GetValue(REGKEY_TS_PASSWORD, String.Empty);
                encryptPassword = new EncryptPassword();

                // Obtain the program login values
                login.Credentials = new NetworkCredential(username, encryptPassword.Decrypt20(passwordEncrypt));
                login.LoginType = (ApplicationLoginType)(int)subkeyLogin.GetValue(REGKEY_TS_LOGINTYPE, 1);
                login.Authentication = (AuthenticationType)(int)subkeyLogin.GetValue(REGKEY_TS_AUTHENTICATIONYPE, 1);
                login.ServerName = (String)subkeyLogin.GetValue(REGKEY_TS_SERVERNAME, String.Empty);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }
            return login;
        }

        /// <summary>
        /// Fills credentials, port, version and guid from a storage system subkey but leaves
        /// StorageSystemName alone, so callers set the name from the subkey first; neither ref
        /// parameter is reassigned. Absent values give port 443, version "v1" and an empty guid;
        /// Port must be a DWORD, and its int is narrowed to UInt16.
        /// </summary>
        private void ReadSettingValues(ref StorageSystemSetting settingOut, ref RegistryKey subkeySystem)
        {
            string username = null;
            string password = null;
            string passwordEncrypt = null;
            EncryptPassword encryptPassword = null;

            username = null;
            password = null;
            passwordEncrypt = null;
            encryptPassword = null;
            // Reading the registry entries
            username = (String)subkeySystem.GetValue(REGKEY_TS_USERNAME, String.Empty);
            passwordEncrypt = (String)subkeySystem.GetValue(REGKEY_TS_PASSWORD, String.Empty);
            encryptPassword = new EncryptPassword();
            password = encryptPassword.Decrypt20(passwordEncrypt);
            settingOut.Credentials = new NetworkCredential(username, password);
            settingOut.Port = (UInt16)(int)subkeySystem.GetValue(REGKEY_TS_PORT, 443);
            settingOut.Version = (string)subkeySystem.GetValue(REGKEY_TS_VERSION, "v1");
            settingOut.ArrayGuid = (string)subkeySystem.GetValue(REGKEY_TS_ARRAYGUID, String.Empty);
        }

        /// <summary>
        /// Maps a login type to its base registry path; SqlServer is the only type accepted, and
        /// for any other this throws, which the public login methods let reach their callers.
        /// </summary>
        private string GetApplicationBaseKey(ApplicationLoginType loginType)
        {
            string strKey = null;

            if (ApplicationLoginType.SqlServer == loginType)
            {
                strKey = HostConfiguration.REGKEY_TS_MSQLPATH;
            }
            else
            {
                throw new System.Exception("Unsupported application login type");
            }  

            return strKey;
        }

        /// <summary>
        /// Checks the name, then creates or opens the subkey under keySystems and writes the five
        /// values, the password only in encrypted form; any failure propagates to
        /// SetStorageSystemSettings, which records it on the item. The keySystems ref parameter is
        /// not reassigned.
        /// </summary>
        private void SaveSettingValues(StorageSystemSetting settingToSave, ref RegistryKey keySystems, string settingKeyName)
        {

            string couldBePassword = null;
            RegistryKey keyTarget = null;

            try
            {
                CheckStorageSystemAddressValid(settingKeyName);
                keyTarget = keySystems.CreateSubKey(settingKeyName);

                EncryptPassword ep = new EncryptPassword();
                couldBePassword = ep.Encrypt(settingToSave.Credentials.Password);
                keyTarget.SetValue(REGKEY_TS_USERNAME,    settingToSave.Credentials.UserName,     RegistryValueKind.String);
                keyTarget.SetValue(REGKEY_TS_PASSWORD,    couldBePassword,                        RegistryValueKind.String);
                // Port is widened from UInt16 to int for the DWORD, which matches the int cast in
                // ReadSettingValues.
                keyTarget.SetValue(REGKEY_TS_PORT,        (int)settingToSave.Port,                RegistryValueKind.DWord);
                keyTarget.SetValue(REGKEY_TS_VERSION,     settingToSave.Version,                  RegistryValueKind.String);
                keyTarget.SetValue(REGKEY_TS_ARRAYGUID,   settingToSave.ArrayGuid,                RegistryValueKind.String);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// 
        /// Stamp the registry to indicate current setting version (installation version)
        /// 
        /// </summary>
        private void StampSettingsVersion()
        {
            RegistryKey keySoftware = null;
            Version version = null;
            System.Exception exception = null;
            string skipSoftware = null;
            
            version = null;
            exception = null;
            keySoftware = null;
            skipSoftware =  REGKEY_TS_SOFTWAREBASE;

            try
            {
                keySoftware = Registry.LocalMachine.CreateSubKey(skipSoftware);

                version = Module1.GetFileVersion();

                keySoftware.SetValue(REGKEY_TS_SETTINGSVERSION, version.ToString(), RegistryValueKind.String);
            }
            catch (Exception eXception)
            {
                exception = eXception;
                exception.ToString();
            }
            finally
            {
                if (null != keySoftware)
                {
                    keySoftware.Close();
                }
            }
        }

        /// <summary>
        /// 
        /// Read version number in registry
        /// 
        /// </summary>
        private Version ReadSettingsVersion()
        {
            RegistryKey keySoftware = null;
            Version aVersion = null;
            System.Exception exception = null;
            string readVersion = null;
            string skipSoftware = null;
            
            readVersion = null;
            exception = null;
            aVersion = null;
            keySoftware = null;
            skipSoftware = REGKEY_TS_SOFTWAREBASE;

            try
            {
                keySoftware = Registry.LocalMachine.OpenSubKey(skipSoftware);

                if (null == keySoftware)
                {
                    throw new Exception("Installation too different no expected base key");
                }

                // To be backward compatible we return 1.0.0.0 when we could not find the settings version
                // this will cause a config upgrade attempt and create the version enty...
                readVersion = (string)keySoftware.GetValue(REGKEY_TS_SETTINGSVERSION, "1.0.0.0");

                // Version parsing needs two to four dotted numeric parts, so text such as "2"
                // throws here and the method returns null.
                aVersion = new Version(readVersion);

            }
            catch (Exception eXception)
            {
                exception = eXception;
                exception.ToString();
            }
            finally
            {
                if (null != keySoftware)
                {
                    keySoftware.Close();
                }
            }
            return aVersion;
        }

        #endregion Private Functions

    }
}
