/*
 * Holds connection settings for each storage system, login records for applications, and a
 * progress tracker for a configuration upgrade that spans several systems. StorageSystemSetting
 * cleans up its inputs in Initialize, maps either a reserved marker name or its display text onto
 * that one marker, and treats a non-null m_exception as failure. HostConfigurationUpgradeProgress
 * keeps one setting per upgrade and one ManualResetEvent per worker. WaitForAllDone blocks on
 * those events and, after a final timeout, sets the shared cancel flag and stamps a timeout or
 * cancel exception on every setting that has none. GetErrors then reads failures back from the
 * same list of settings.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Threading;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;


namespace DraleLin
{
    //
    // TdsStorageSystem default settings related items.
    //
    public class StorageSystemSettingItems
    {
        /// <summary>
        /// Plain data fields. After construction, StorageSystemSetting.Initialize has given
        /// Credentials, Version and ArrayGuid non-null values.
        /// </summary>
        public string StorageSystemName;
        public NetworkCredential Credentials;
        public UInt16 Port;
        public string Version;
        public string ArrayGuid;

    } // End of StorageSystemSettingItems class

    public class StorageSystemSetting : StorageSystemSettingItems
    {
        public StorageSystemSetting()
        {
            // An empty name does not match the default, so the result has an empty
            // StorageSystemName, a NetworkCredential with empty user and password, port 443 and
            // version "v1".
            Initialize(false, String.Empty, null, null, null, null);
        }

        public StorageSystemSetting(StorageSystemSetting other)
        {
            // The source values run through Initialize again, so any empty ones become defaults.
            // Credentials ends up as the same NetworkCredential object as the source's, not a new
            // one.
            Initialize(false, other.StorageSystemName, other.Credentials, other.ArrayGuid, other.ArrayFqdn, other.Version);
            // Port and m_exception are set only after Initialize, because Initialize resets them
            // to 443 and null.
            Port = other.Port;
            m_exception = other.m_exception;
        }

        public StorageSystemSetting(string storageSystemName, Exception exception)
        {
            Initialize(false, storageSystemName, null, null, null, null);
            // This must follow Initialize, which clears m_exception. With a non-null exception,
            // IsFailed on the new object returns true.
            m_exception = exception;
        }

        public StorageSystemSetting(bool defaultStorageSystem, String storageSystemName,
            NetworkCredential credential, string arrayGuid, string arrayFqdn, string version)
        {
            Initialize(defaultStorageSystem, storageSystemName, credential, arrayGuid, arrayFqdn, version);
        }

        /// <summary>
        /// Null credentials become an empty user and password, an empty version becomes "v1", and
        /// an empty arrayGuid or arrayFqdn becomes String.Empty; the port is always reset to 443.
        /// For example, (false, "Default System Settings", null, null, null, "") stores the marker
        /// as StorageSystemName, because IsDefaultSetting matches the display text ignoring case.
        /// </summary>
        public void Initialize(bool defaultStorageSystem, String storageSystemName, 
            NetworkCredential credential, string arrayGuid, string arrayFqdn, string version)
        {
            string safeValue = String.Empty;

            Credentials = new NetworkCredential(safeValue, safeValue);

            if (null != credential)
            {
                Credentials = credential;
            }

            if (defaultStorageSystem || IsDefaultSetting(storageSystemName))
            {
                StorageSystemName = StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS;
            }
            else
            {
                // A null storageSystemName is stored as null here, since IsDefaultSetting returns
                // false for it.
                StorageSystemName = storageSystemName;
            }

            Port = 443;

            Version = "v1";
            if (!String.IsNullOrEmpty(version))
            {
                Version = version;
            }

            ArrayGuid = String.Empty;
            if (!String.IsNullOrEmpty(arrayGuid))
            {
                ArrayGuid = arrayGuid;
            }

            ArrayFqdn = String.Empty;
            if (!String.IsNullOrEmpty(arrayFqdn))
            {
                ArrayFqdn = arrayFqdn;
            }

            // Clears any recorded failure, so calling Initialize again on an existing object makes
            // IsFailed return false.
            m_exception = null;
        }

        /// <summary>
        /// Passing false clears the name even when it held a real system address rather than the
        /// marker.
        /// </summary>
        public void SetDefaultStorageSystem(bool defaultStorageSystem)
        {
            if (defaultStorageSystem)
            {
                StorageSystemName = DEFAULT_STORAGESYSTEMADDRESS;
            }
            else
            {
                StorageSystemName = String.Empty;
            }
        }

        /// <summary>
        /// Returns the display text in place of the marker and the raw name otherwise, so the
        /// marker string itself is never returned here.
        /// </summary>
        public string StorageSystemDescription
        {
            get
            {
                if (IsDefaultStorageSystem() == true)
                {
                    return DEFAULT_STORAGESYSTEMADDRESS_DESCRIPTION;
                }

                return StorageSystemName;
            }

        }

        public bool IsDefaultStorageSystem()
        {
            if (String.IsNullOrEmpty(this.StorageSystemName))
            {
                return false;
            }

            // Registry key names are case-insensitive, so the marker read back matches in any case.
            if (0 == String.Compare(this.StorageSystemName, StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Static so a raw name can be tested before a setting is built. Initialize uses it to fold
        /// both spellings into the marker.
        /// </summary>
        public static bool IsDefaultSetting(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            // Matches the internal marker or its display text, ignoring case. The instance check
            // in IsDefaultStorageSystem matches only the marker.
            if (0 == String.Compare(name, StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS, true)
                || 0 == String.Compare(name, StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS_DESCRIPTION, true))
            {
                return true;
            }

            return false;
        }

        public static string GetDefaultStorageSystemAddress()
        {
            return StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS;
        }

        public static string GetDefaultStorageSystemDescription()
        {
            return StorageSystemSetting.DEFAULT_STORAGESYSTEMADDRESS_DESCRIPTION;
        }

        /// <summary>
        /// Valid only when the value is non-empty and does not equal
        /// HostConfiguration.TVALUE_UNSUPPORTED.
        /// </summary>
        public bool IsArrayGuidValid()
        {
            if (!String.IsNullOrEmpty(this.ArrayGuid) && 
                !HostConfiguration.TVALUE_UNSUPPORTED.Equals(this.ArrayGuid))
            {
                return true;
            }

            return false;
        }

    /// <summary>
    /// Failure means only that an exception is stored. WaitForAllDone and GetErrors both rely on
    /// this test.
    /// </summary>
    public bool IsFailed()
    {
        if (null == m_exception)
        {
            return false;
        }

        return true;
    }

        /// <summary>
        /// Copies the password one character at a time into a new SecureString, so an empty
        /// password gives an empty one. The caller owns the result and should dispose it; the
        /// plaintext still stays in the NetworkCredential.
        /// </summary>
        public SecureString GetPasswordSecure()
        {
            SecureString passwordSecure = new SecureString();

            string password = this.Credentials.Password;

            for (int ix = 0; ix < password.Length; ++ix)
            {
                passwordSecure.AppendChar(password[ix]);
            }
            return passwordSecure;
        }

        /// <summary>
        /// Starts as null, but Initialize always replaces it with the given FQDN or String.Empty.
        /// </summary>
        public string ArrayFqdn = null;

        private static string DEFAULT_STORAGESYSTEMADDRESS_DESCRIPTION = "Default System Settings";
        private static string DEFAULT_STORAGESYSTEMADDRESS = "_:DefaultStorageSystem:_";

        // Encapsulated Exeption class
        public Exception m_exception = null;

    } // End of class

    //
    // Application access controller login and credential items
    //
    public class ApplicationLoginItems
    {
        public string ServerName;
        public NetworkCredential Credentials;
        public ApplicationLoginType LoginType;
        public AuthenticationType Authentication;

    } // ApplicationLoginItems class


    public class ApplicationLogin : ApplicationLoginItems
    {
        /// <summary>
        /// Chains to the two-argument constructor. The result has an empty server name, a fresh
        /// empty NetworkCredential, SqlServer login, Windows authentication and no exception.
        /// </summary>
        public ApplicationLogin()
            : this(String.Empty, null)
        {
        }

        public ApplicationLogin(string serverName, Exception exception)
            : this(serverName, new NetworkCredential(), ApplicationLoginType.SqlServer, AuthenticationType.AUTHTYPE_WINDOWS, exception)
        {
        }

        public ApplicationLogin(string serverName, NetworkCredential credential,
            ApplicationLoginType eLoginType, AuthenticationType eAuthentication, Exception exception)
        {
            InitializeLogin(serverName, credential, eLoginType, eAuthentication, exception);
        }

        /// <summary>
        /// Stores every argument exactly as given, with no defaults. Unlike StorageSystemSetting, a
        /// null credential stays null.
        /// </summary>
        public void InitializeLogin(string serverName, NetworkCredential credential, 
            ApplicationLoginType eLoginType, AuthenticationType eAuthentication, 
            Exception exception)
        {
            this.ServerName = serverName;
            this.Authentication = eAuthentication;
            this.Credentials = credential;
            this.LoginType = eLoginType;
            this.m_exception = exception;
        }

        /// <summary>
        /// The opposite sense of StorageSystemSetting.IsFailed: success means no exception was
        /// recorded.
        /// </summary>
        public bool IsSuccess()
        {
            if (null == m_exception)
            {
                return true;
            }

            return false;
        }

        public Exception m_exception = null;

    } // End of ApplicationLogin class


    //
    // Following is the class that handles the Host Configuration Upgrade Progress.
    //
    public class HostConfigurationUpgradeProgress : ITdpsProgress
    {
        [DllImport("kernel32.dll")]
        private static extern uint SleepEx(uint milliseconds, bool alertable);

        //
        // Private members
        //
        private bool m_async = false;
        /// <summary>
        /// Shared with worker code through IsCanceled and SetCanceled. WaitForAllDone also sets it
        /// on a final timeout.
        /// </summary>
        private bool m_cancelOperation = false;
        /// <summary>
        /// Holds one event per worker, each added with AddEvent. WaitForAllDone waits on all of
        /// them together.
        /// </summary>
        private List<ManualResetEvent> m_doneEvents = null;
        /// <summary>
        /// These are the same objects the workers report into through m_exception. GetErrors and
        /// WaitForAllDone inspect this list.
        /// </summary>
        private List<StorageSystemSetting> m_upgrades = null;
        private string m_statusMessage = "Upgrading Configuration";
        private Exception m_lastStatusEx = new Exception("Unexpected error upgrading configuration");
        private int m_upgradeLevel = 0; // as 1 is "refresh" and cannot be passed.

        //
        // Constructor and destructor methods
        //
        public HostConfigurationUpgradeProgress(bool async, int upgradeLevel)
        {
            this.m_async = async;

            this.m_cancelOperation = false;

            this.m_doneEvents = new List<ManualResetEvent>();

            this.m_upgrades = new List<StorageSystemSetting>();

            this.m_statusMessage = "Upgrading Configuration";

            this.m_lastStatusEx = new Exception("Unexpected error upgrading configuration");

            // The level is stored before the check below, but the throw means no instance is
            // returned for level 1.
            this.m_upgradeLevel = upgradeLevel;

            if (1 == upgradeLevel)
            {
                throw new Exception("Invalid parameter passed for the upgrade type");
            }
        }

        //
        // Public methods
        //
        public virtual bool WaitForAllDone(int waitTimeout, bool finalWait)
        {
            // With no events registered, the method returns true at once. WaitHandle.WaitAll takes
            // waitTimeout in milliseconds (-1 waits forever) and accepts at most 64 handles.
            if (null != m_doneEvents && 0 != m_doneEvents.Count)
            {
                //
                // Wait on the upgrade done events.
                //
                bool isAllDone = WaitHandle.WaitAll(m_doneEvents.ToArray(), waitTimeout);

                // A timeout on a non-final wait returns false and changes nothing, so the caller
                // can wait again. On a final wait, the exception type shows whether cancellation
                // was asked for before the timeout: SetCanceled followed by a 5000 ms timeout
                // gives OperationCanceledException, otherwise TimeoutException.
                if (false == isAllDone && true == finalWait)
                {
                    Exception canceledEx = new TimeoutException("Upgrade operation timed out");

                    if (m_cancelOperation == true)
                    {
                        canceledEx = new OperationCanceledException("Canceled Operation");
                    }

                    // The flag is raised before the pause so that workers checking IsCanceled can
                    // stop and record their own exceptions.
                    m_cancelOperation = true;

                    // Wait for a time when all the exceptions are populated from the threads.
                    Thread.Sleep(1000);

                    // Every setting that still has no exception gets this same exception instance,
                    // including any whose worker finished without failing. Settings that already
                    // failed keep their own exception.
                    foreach (StorageSystemSetting oneUpgrade in m_upgrades)
                    {
                        if (!oneUpgrade.IsFailed())
                        {
                            oneUpgrade.m_exception = canceledEx;
                        }
                    }
                }

                // A false result after a final wait means the settings above have been marked.
                return isAllDone;
            }
     
            return true;
        }

        public virtual void AddEvent(ManualResetEvent eventToAdd)
        {
            m_doneEvents.Add(eventToAdd);
        }

        public virtual bool IsCanceled()
        {
            return m_cancelOperation;
        }

        public virtual void SetCanceled()
        {
            m_cancelOperation = true;
        }

        public virtual bool IsAsync()
        {
            return this.m_async;
        }

        public virtual void SetAsync()
        {
            this.m_async = true;
        }

        public virtual void SetState(string message)
        {
            this.m_statusMessage = message;
        }

        public virtual string GetState()
        {
            return this.m_statusMessage;
        }

        /// <summary>
        /// Counts failures with connection errors included, the same as GetErrors(true).
        /// </summary>
        public virtual int GetErrors()
        {
            return GetErrors(true).Count;
        }

        /// <summary>
        /// Returns the constructor's generic exception until SetLastStatus replaces it.
        /// </summary>
        public virtual Exception GetLastStatus()
        {
            return this.m_lastStatusEx;
        }

        public virtual void SetLastStatus(Exception ex)
        {
            this.m_lastStatusEx = ex;
        }

        /// <summary>
        /// Builds a new list on each call, but the settings in it are the same objects as in
        /// m_upgrades.
        /// </summary>
        public List<StorageSystemSetting> GetErrors(bool includeConnectionErrors)
        {
            List<StorageSystemSetting> errorSettings = new List<StorageSystemSetting>();

            foreach (StorageSystemSetting oneUpgrade in m_upgrades)
            {
                if (oneUpgrade.IsFailed())
                {
                    // With includeConnectionErrors false, failures that MivenorErrorHandler
                    // classes as host connection issues are left out.
                    if (includeConnectionErrors || !(Module1.IsHttpConnectionException(oneUpgrade.m_exception) || Module1.IsTimeoutException(oneUpgrade.m_exception)))
                    {
                        errorSettings.Add(oneUpgrade);
                    }
                }
            }
           
            return errorSettings;
        }

        public List<StorageSystemSetting> GetUpgrades()
        {
            // Returns the internal list itself, so any change the caller makes alters what
            // GetErrors and WaitForAllDone see.
            return this.m_upgrades;
        }

        /// <summary>
        /// List&lt;T&gt; has no locking, so concurrent calls to AddUpgrade, AddEvent or the methods
        /// that walk these lists need outside synchronization.
        /// </summary>
        public void AddUpgrade(StorageSystemSetting setting)
        {
            m_upgrades.Add(setting);
        }

        public int GetUpgradeLevel()
        {
            return m_upgradeLevel;
        }
    } // End of HostConfigurationUpgradeProgress class

} // End of DraleLin namespace
