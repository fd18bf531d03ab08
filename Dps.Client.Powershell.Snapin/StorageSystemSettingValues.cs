using System.Net;
using System.Security;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    /// <summary>
    /// StorageSystemSettingValues  - Object class containing values that are used to connect to a storage system. 
    /// </summary>
    public class StorageSystemSettingValues
    {
        /// <summary>
        /// Every public property reads through this wrapped setting. None of them hold their own
        /// copy of a value.
        /// </summary>
        private StorageSystemSetting settingInternal;

        #region Properties
        /// <summary>
        /// StorageSystemAddress - Address of the storage system agent.
        /// </summary>
        public string StorageSystemAddress
        {
            // Returns the description, not the raw storage system name.
            get { return settingInternal.StorageSystemDescription; }
        }

        /// <summary>
        /// Credential - User name and encrypted password used to login into the storage system.
        /// </summary>
        public PSCredential Credential
        {
            // Copies the plain-text password one character at a time into a new SecureString on
            // every read. Each call therefore returns an independent credential object.
            get
            {
                SecureString secureStringPassword = new SecureString();

                foreach (char passwordChar in settingInternal.Credentials.Password)
                {
                    secureStringPassword.AppendChar(passwordChar);
                }

                return new PSCredential(settingInternal.Credentials.UserName, secureStringPassword);
            }
        }

        /// <summary>
        /// Port - port of the storage system agent connect.
        /// </summary>
        public ushort Port
        {
            get { return settingInternal.Port; }
        }

        /// <summary>
        /// Version - Version of the storage system agent command set.
        /// </summary>
        public string Version
        {
            get { return settingInternal.Version; }
        }

        /// <summary>
        /// DefaultSetting - Value indicatiing if this is the default setting that would be used when connecting to any storage system.
        /// </summary>
        public bool DefaultSetting
        {
            get { return settingInternal.IsDefaultStorageSystem(); }
        }

        /// <summary>
        /// Guid - Value of guid used for connecting for physical arrays.
        /// </summary>
        public string ArrayGuid
        {
            get { return settingInternal.ArrayGuid; }
        }
        #endregion

        /// <summary>
        /// StorageSystemSettingValues constructor.
        /// </summary>
        public StorageSystemSettingValues()
        {
            // Same defaults the Add cmdlet uses: port 443 and command set "v1", not a default
            // setting, with empty address, credential, guid and FQDN.
            InitializeStorageSystemSettingValues(
                false,
                string.Empty,
                new NetworkCredential(string.Empty, string.Empty),
                443,
                "v1",
                string.Empty,
                string.Empty);
        }

        public StorageSystemSettingValues(StorageSystemSetting settingIn)
        {
            InitializeStorageSystemSettingValues(
                settingIn.IsDefaultStorageSystem(),
                settingIn.StorageSystemName,
                settingIn.Credentials,
                settingIn.Port,
                settingIn.Version,
                settingIn.ArrayGuid,
                settingIn.ArrayFqdn);
        }

        private void InitializeStorageSystemSettingValues(
            bool defaultStorageSystemIn,
            string storageSystemAddressIn,
            NetworkCredential credentialIn,
            ushort portIn,
            string versionIn,
            string arrayGuidIn,
            string arrayFqdnIn)
        {
            // The setting constructor takes guid and FQDN before version, which is not the order
            // of this method's parameters.
            settingInternal = new StorageSystemSetting(
                defaultStorageSystemIn,
                storageSystemAddressIn,
                credentialIn,
                arrayGuidIn,
                arrayFqdnIn,
                versionIn);

            // Set after construction because the setting constructor takes no port.
            settingInternal.Port = portIn;
        }
    }
}
