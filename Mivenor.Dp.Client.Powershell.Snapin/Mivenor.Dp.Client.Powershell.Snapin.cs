namespace Mivenor.Dp.Client.Powershell.Snapin
{
    #region usings

    using System;
    using System.ComponentModel;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Net;
    using System.Security;

    #endregion

    /// <summary>
    /// RunInstaller(true) lets InstallUtil register the snap-in under the name below.
    /// </summary>
    [RunInstaller(true)]
    public class MivenorDataProtectionPsSnapin : PSSnapIn
    {

        /// <summary>
        /// The name of this PowerShell Snapin
        /// </summary>
        const string name = "Mivenor.DataProtection.SnapIn";

        /// <summary>
        /// The vendor information for this PowerShell Snapin
        /// </summary>
        const string vendor = "Mivenor";

        /// <summary>
        /// The description of this PowerShell Snapin
        /// </summary>
        const string description = "Mivenor snapshot and backup management cmdlets";

        /// <summary>
        /// Gets the Name of the cmdlet.
        /// </summary>
        public override string Name
        {
            // This is the name passed to Add-PSSnapin.
            get { return name; }
        }

        /// <summary>
        /// Gets the Vendor information of the cmdlet.
        /// </summary>
        public override string Vendor
        {
            get { return vendor; }
        }

        /// <summary>
        /// Description of this PowerShell Snapin.
        /// </summary>
        public override string Description
        {
            get { return description; }
        }
    }

    /// <summary>
    /// Mivenor storage system port to used to access web service (REST) and connection information used to sign into a mivenor storage system (e.g. Array).
    /// </summary>
    public class StorageSystemSettingValues
    {
        /// <summary>
        /// Read-only view of a StorageSystemSetting that the cmdlets write to the pipeline.
        /// </summary>
        private DraleLin.StorageSystemSetting settingInternal;

        /// <summary>
        /// Mivenor storage system address to used to access web service (REST) and connection information used to sign into a mivenor storage system (e.g. Array).
        /// </summary>
        public string StorageSystemAddress
        {
            get
            {
                // Returns the description, not the raw StorageSystemName.
                return this.settingInternal.StorageSystemDescription;
            }
        }

        /// <summary>
        /// Credentials to used to access web service (REST) and connection information used to sign into a mivenor storage system (e.g. Array).
        /// </summary>
        public PSCredential Credential
        {
            get
            { 
                // Builds a new SecureString from the plain-text password on every read. The
                // password stays in clear text inside the wrapped NetworkCredential.
                SecureString secureString = new SecureString();
                foreach (char theChar in this.settingInternal.Credentials.Password)
                {
                    secureString.AppendChar(theChar);
                }

                return new PSCredential(this.settingInternal.Credentials.UserName, secureString); 
            }
        }

        /// <summary>
        /// Mivenor storage system port to used to access web service (REST) and connection information used to sign into a mivenor storage system (e.g. Array).
        /// </summary>
        public ushort Port
        {
            get
            {
                return this.settingInternal.Port;
            }
        }

        /// <summary>
        /// Version of the web service (REST) interface used to access a mivenor storage system (e.g. Array).
        /// </summary>
        public string Version
        {
            get
            {
                return this.settingInternal.Version;
            }
        }

        /// <summary>
        /// True if these settings are the default used for systems that aren't specifically configured.
        /// </summary>
        public bool DefaultSetting
        {
            get
            {
                return this.settingInternal.IsDefaultStorageSystem();
            }
        }

        /// <summary>
        /// Guid of the mivenor storage system (e.g. Array).
        /// </summary>
        public string ArrayGuid
        {
            get
            {
                return this.settingInternal.ArrayGuid;
            }
        }

        /// <summary>
        /// Defaults: not the default setting, empty address and credentials, port 443, version
        /// "v1", empty Guid and Fqdn.
        /// </summary>
        public StorageSystemSettingValues()
        {
            InitializeStorageSystemSettingValues(false, string.Empty, new NetworkCredential(string.Empty, string.Empty), 443, "v1", string.Empty, string.Empty);
        }

        /// <summary>
        /// Copies the fields into a new setting rather than keeping settingIn.
        /// </summary>
        public StorageSystemSettingValues(DraleLin.StorageSystemSetting settingIn)
        {
            InitializeStorageSystemSettingValues(settingIn.IsDefaultStorageSystem(), settingIn.StorageSystemName, settingIn.Credentials, settingIn.Port, settingIn.Version, settingIn.ArrayGuid, settingIn.ArrayFqdn);
        }

        private void InitializeStorageSystemSettingValues(bool defaultStorageSystemIn, string storageSystemAddressIn, NetworkCredential credentialIn, ushort portIn, string versionIn, string arrayGuidIn, string arrayFqdnIn)
        {
            this.settingInternal = new DraleLin.StorageSystemSetting(defaultStorageSystemIn, storageSystemAddressIn, credentialIn, arrayGuidIn, arrayFqdnIn, versionIn);
            // Port is not a constructor argument, so it is set after construction.
            this.settingInternal.Port = portIn;
        }
    }

    /// <summary>
    /// Validates the storage system address for the storage system settings
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ValidateStorageSystemAddressAttribute : ValidateEnumeratedArgumentsAttribute
    {
        protected override void ValidateElement(object element)
        {
            // Runs once for each element. The element is cast to string.
            if ( ! DraleLin.ValidateName.IsStorageSystemNameValid((string)element))
            {
                throw new ValidationMetadataException(string.Format("Storage System Address [{0}] must be a valid IPV4 or DNS or COMPUTER name.", element));
            }
        }
    }
}
