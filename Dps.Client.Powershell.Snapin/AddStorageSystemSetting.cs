/*
 * Registers a PowerShell cmdlet that builds one storage system connection setting, optionally
 * checks it against the storage system, and stores it in the host configuration. Credentials come
 * either from a PSCredential or from a plain user name and password. ProcessRecord calls
 * DoProcessRecord, which passes a single list through three steps in order. ValidateSettingRanges
 * builds the setting, ValidateSettingsWork confirms and tries a connection, and
 * SaveStorageSystemConfigSettings writes the setting and emits the stored values. The
 * HostConfiguration instance is shared by the overwrite check and the save, the port field is
 * reset after every record, and a derived cmdlet exposes the same behavior under a second name.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    /// <summary>
    /// Adds the connection settings of a storage system to the host configuration.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "IdpsStorageSystem", DefaultParameterSetName = PARAMSET_BYCREDENTIALS, SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class AddDpsStorageSystem : TDataProtectionCmdlet
    {
        /// <summary>
        /// Parameter set names that ValidateSettingRanges compares against ParameterSetName to pick
        /// where the credentials come from; the credential set is the default when binding cannot
        /// tell them apart.
        /// </summary>
        internal const string PARAMSET_BYCREDENTIALS = "ByCredentials";
        internal const string PARAMSET_BYCLEARTEXTPASSWORD = "ByClearTextPassword";

        /// <summary>
        /// One configuration object per cmdlet instance, used first to look up existing settings
        /// for the overwrite prompt and later to write the new setting.
        /// </summary>
        private HostConfiguration m_config = new HostConfiguration();

        /// <summary>
        /// Nullable port override; while it is null, the Port property supplies 443, and
        /// InitializeDefaultPropertyValues sets it back to null after every record.
        /// </summary>
        protected ushort? m_Port;

        /// <summary>
        /// Storage system address (e.g. FQDN of storage system where storage is located to snapshot)
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage =
            "Storage system address (e.g. IP address 10.10.10.217 of array) where storage is located to snapshot")]
        [Alias("Name")]
        [ValidateNotNullOrEmpty]
        [ValidateStorageSystemAddress]
        public string StorageSystemAddress { get; set; }

        /// <summary>
        /// The credential that will be used to access the storage system
        /// </summary>
        [Parameter(Mandatory = true,
             ValueFromPipeline = false,
             ValueFromPipelineByPropertyName = true,
             ParameterSetName = PARAMSET_BYCREDENTIALS,
             HelpMessage =
                 "User name and password credentials used to login to the storage system (e.g. Array).")]
        [Credential()]
        public PSCredential Credential { get; set; }

        /// <summary>
        /// The plain text user name that will be used to access the storage system
        /// </summary>
        [Parameter(Mandatory = true,
             ValueFromPipeline = false,
             ValueFromPipelineByPropertyName = true,
             ParameterSetName = PARAMSET_BYCLEARTEXTPASSWORD,
             HelpMessage =
                 "User account to login to storage system (e.g. Array) where the LUNs are located.")]
        [ValidateNotNullOrEmpty]
        public string Username { get; set; }

        /// <summary>
        /// The plain text password that will be used to access the storage system
        /// </summary>
        [Parameter(Mandatory = true,
             ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            ParameterSetName = PARAMSET_BYCLEARTEXTPASSWORD,
            HelpMessage = "Password to login to storage system (e.g. Array) where storage is located.")]
        [ValidateNotNull]
        public string Password { get; set; }

        /// <summary>
        /// Effective port copied into the new setting: m_Port when it has a value, otherwise 443,
        /// so a null m_Port gives 443.
        /// </summary>
        private ushort Port
        {
            get { return m_Port ?? 443; }
        }

        /// <summary>
        /// Force - Parameter to indicate its ok to overwrite existing settings without confirming with a user prompt first.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage =
            "Parameter to indicate its ok to overwrite existing settings without confirming with a user prompt first.")]
        public SwitchParameter Force { get; set; }

        /// <summary>
        /// IsDefaultSetting - Indicates settings that will become the default used for connecting to systems that aren't specifically configured.  
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage =
            "Indicates settings that will become the default used for connecting to systems that aren't specifically configured.")]
        [Alias("DefaultConnection", "DefaultCredentials")]
        public SwitchParameter DefaultSetting { get; set; }

        /// <summary>
        /// ArrayWideConnection - When used with the DefaultSetting this indicates settings will be used for connecting to the entire array instead of a pool group or controller (if possible).  
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage =
            "Indicates settings will be used for connecting to the entire array instead of a pool group or controller (if possible).")]
        public SwitchParameter ArrayWideConnection { get; set; }

        /// <summary>
        /// Runs the add once per pipeline record and then the base record processing; the finally
        /// block resets the port even when DoProcessRecord ends with a terminating error.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(string.Format("{0} - Process record begin", MyCmdletName));
                DoProcessRecord();
                base.ProcessRecord();
            }
            finally
            {
                // Clearing the port here keeps a value set during one record from carrying over
                // into the next record.
                InitializeDefaultPropertyValues();
                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }
        /// <summary>
        /// DoProcessRecord
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                List<StorageSystemSetting> settings = new List<StorageSystemSetting>();

                // Fills the list with exactly one setting built from the bound parameters, and
                // throws before any connection attempt when DefaultSetting and ArrayWideConnection
                // are combined.
                ValidateSettingRanges(ref settings);

                // A false result means a prompt was declined or WhatIf was active, so nothing is
                // saved and no output is written for this record.
                if (!ValidateSettingsWork(ref settings))
                {
                    return;
                }

                SaveStorageSystemConfigSettings(ref settings);
            }
            catch (Exception e)
            {
                // Any exception from the three steps is rewrapped as a terminating error that
                // keeps only the original message, not the inner exception object.
                this.ThrowTerminatingError(new ErrorRecord(
                                new Exception(e.Message),
                                "Add storage system settings failed",
                                ErrorCategory.InvalidResult,
                                this));
            }
        }

        /// <summary>
        /// Replaces the setting's StorageSystemName with the array wide name that the storage
        /// system reports, but only when ArrayWideConnection is set and the setting is not a
        /// default one. It creates a storage system for the current name and GUID and lets
        /// GetArrayConnection fill a copy of the setting. Only the name is then copied back; every
        /// other field of the copy is dropped. Any failure is rethrown with the setting name and
        /// details, which ends the add through the catch in DoProcessRecord.
        /// </summary>
        private void OverrideWithArrayConnection(StorageSystemSetting setting)
        {
            string exceptionMessage = string.Empty;
            IStorageSystem storageSystem = null;
           
            try
            {
                if (!ArrayWideConnection || setting.IsDefaultStorageSystem())
                {
                    return;
                }


               WriteVerbose(string.Format("Attempting to override setting {0} to an array wide connection.", setting.StorageSystemName));
               
                    StorageSystemFactory storageSystemFactory = new StorageSystemFactory();

                    storageSystem = storageSystemFactory.Create(
                        setting.StorageSystemName,
                        setting.ArrayGuid);

                StorageSystemSetting overrideSetting = new StorageSystemSetting(setting);
               
                    storageSystem.GetArrayConnection(overrideSetting);

                    // This is the last step of the try, so if anything before it throws, the
                    // setting still has its original name, and the error message below reports
                    // that name.
                    setting.StorageSystemName = overrideSetting.StorageSystemName;
                
            }
            catch (Exception ex)
            {
                exceptionMessage = GetExceptionMessage(ex);
                throw new Exception(string.Format("Failed to override with an array wide connection for {0}, details:{1}", setting.StorageSystemName, exceptionMessage));
            }
        }

        /// <summary>
        /// Builds the single setting from the bound parameters. Both branches fill the same fields
        /// and differ only in the source of the credential: the PSCredential is converted with
        /// GetNetworkCredential, or a NetworkCredential is built from the plain Username and
        /// Password. Version is fixed at "v1", and ArrayGuid is set to the HostConfiguration
        /// unsupported marker. The ref list is not replaced; the setting is appended to it.
        /// </summary>
        private void ValidateSettingRanges(ref List<StorageSystemSetting> settings)
        {
            StorageSystemSetting storageSystemSetting = new StorageSystemSetting();

            // string.Compare returns 0 only on an exact match, so each branch runs only for its
            // own parameter set name.
            if (string.Compare(ParameterSetName, PARAMSET_BYCREDENTIALS) == 0)
            {
                storageSystemSetting.StorageSystemName = StorageSystemAddress;
                storageSystemSetting.Credentials = Credential.GetNetworkCredential();
                storageSystemSetting.Port = Port;
                storageSystemSetting.Version = "v1";
                storageSystemSetting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            }

            if (string.Compare(ParameterSetName, PARAMSET_BYCLEARTEXTPASSWORD) == 0)
            {
                storageSystemSetting.StorageSystemName = StorageSystemAddress;
                storageSystemSetting.Credentials = new NetworkCredential(Username, Password);
                storageSystemSetting.Port = Port;
                storageSystemSetting.Version = "v1";
                storageSystemSetting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            }

            // Marks the setting as default. The array wide switch is rejected for defaults here,
            // so OverrideWithArrayConnection never sees that combination.
            if (DefaultSetting)
            {
                storageSystemSetting.SetDefaultStorageSystem(DefaultSetting);

                if (ArrayWideConnection)
                {
                    throw new Exception("Array wide connections are not available for default connections");
                }
            }

            settings.Add(storageSystemSetting);
        }

        /// <summary>
        /// Decides whether the setting should be saved. With Force, ShouldProcess is never called,
        /// the array wide override and the connection check are skipped, and true is returned.
        /// Otherwise it applies the override, asks for confirmation, and tries to connect. If the
        /// connection check fails, it asks a second time whether to save anyway. Declining either
        /// prompt returns false. A decline outside WhatIf also records an error, which becomes a
        /// terminating error after the loop.
        /// </summary>
        private bool ValidateSettingsWork(ref List<StorageSystemSetting> settings)
        {
            bool continueToStore = true;
            Exception error = null;
            // Holds the message of the last failed connection check; it stays empty when
            // verification passed or was skipped, which suppresses the second prompt.
            string lastValidateSettingException = string.Empty;

            foreach (StorageSystemSetting setting in settings)
            {
                if (Force)
                {
                    WriteVerbose("No setting confirmation will be done because the force switch is true");
                }

                else
                {
                    WriteVerbose("Initial setting to validate working:");
                    WriteVerbose(string.Format("  StorageSystem: {0}", setting.StorageSystemName));
                    WriteVerbose(string.Format("  Version:       {0}", setting.Version));
                    WriteVerbose(string.Format("  Guid:          {0}", setting.ArrayGuid));
                    WriteVerbose(string.Format("  Fqdn:          {0}", setting.ArrayFqdn));
                    WriteVerbose(string.Format("  IsDefault:     {0}", setting.IsDefaultStorageSystem()));
                    WriteVerbose(string.Format("  IsGuidOk:      {0}", setting.IsArrayGuidValid()));
                    WriteVerbose(string.Format("  Port:          {0}", setting.Port));
                    // Logs the record's position in the pipeline and the array wide flag, so
                    // verbose output can be matched to the record it belongs to.
                    WriteVerbose(string.Format("  Pipeline:      {0} of {1} array:{2}", this.MyInvocation.PipelinePosition, this.MyInvocation.PipelineLength, this.ArrayWideConnection));


                    // Runs before the messages and the lookup are built, so both use the array
                    // wide name when an override took place.
                    OverrideWithArrayConnection(setting);

                    string confirmationMessage = String.Format("The connection settings for the storage system '{0}' will be written into the host configuration.", setting.StorageSystemDescription);
                    string queryMessage = String.Format("Would you like to write the connection settings for the storage system '{0}' into the host configuration?", setting.StorageSystemDescription);

                    string[] connectionIdentifiers = { setting.StorageSystemName };

                    // Looks up stored settings under the setting's current name, which may already
                    // be the overridden one.
                    List<StorageSystemSetting> existingSettings = m_config.GetStorageSystemSettings(connectionIdentifiers);

                    // When GetFailedSetting returns null for the lookup result, the prompts switch
                    // to the overwrite wording.
                    if (m_config.GetFailedSetting(existingSettings) == null)
                    {
                        confirmationMessage = String.Format("The new settings for the storage system '{0}' would overwrite the existing settings found", setting.StorageSystemDescription);
                        queryMessage = String.Format("The settings for the storage system '{0}' already exist would like to overwrite them?", setting.StorageSystemDescription);
                    }

                    ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;

                    // Because the cmdlet declares ConfirmImpact High, this prompts under the
                    // default confirm preference. Under WhatIf it returns false and sets the
                    // reason to WhatIf.
                    if (!ShouldProcess(confirmationMessage, queryMessage, MyCmdletName, out shouldProcessReason))
                    {
                        // A WhatIf run only stops the save quietly, while an actual decline
                        // records an error that terminates the cmdlet after the loop.
                        if (shouldProcessReason != ShouldProcessReason.WhatIf)
                        {
                            error = new Exception(string.Format("Failed to confirm: {0}", confirmationMessage));
                        }
                        continueToStore = false;
                    }

                    else
                    {
                        try
                        {
                            string validatedTo = setting.StorageSystemDescription;

                            if (setting.IsDefaultStorageSystem())
                            {
                                // For a default setting, the description also names the address
                                // that the connection check goes through.
                                validatedTo += string.Format(" (via {0})", this.StorageSystemAddress);
                            }

                            // When the setting is default and the address itself is recognized by
                            // StorageSystemSetting.IsDefaultSetting, no connection is tried and
                            // the setting is treated as valid.
                            if (setting.IsDefaultStorageSystem() && StorageSystemSetting.IsDefaultSetting(this.StorageSystemAddress))
                            {
                                WriteVerbose(string.Format("Settings for {0} not verified for storage system connection, assuming pipe correct", validatedTo));
                            }
                            else
                            {
                                WriteVerbose(string.Format("Verifying that settings for {0} can be used to connect to the storage system", validatedTo));

                                StorageSystemFactory storageSystemFactory = new StorageSystemFactory();
                                // The storage system is created from the StorageSystemAddress
                                // parameter, not from setting.StorageSystemName, so a renamed
                                // array wide setting is still checked through the address the user
                                // gave.
                                IStorageSystem storageSystem = storageSystemFactory.Create(StorageSystemAddress, setting.ArrayGuid);

                                WriteVerbose(" Verifying:");
                                WriteVerbose(string.Format("  StorageSystem: {0}", setting.StorageSystemName));

                                // The verbose lines that follow read the same setting object after
                                // this call, so they show its state after verification.
                                storageSystem.VerifyConnectionSettings(setting, false);

                                WriteVerbose("   ...validated settings can be used to connect");
                                WriteVerbose(" Verified:");
                                WriteVerbose(string.Format("  StorageSystem: {0}", setting.StorageSystemName));
                                WriteVerbose(string.Format("  Version:       {0}", setting.Version));
                                WriteVerbose(string.Format("  Guid:          {0}", setting.ArrayGuid));
                                WriteVerbose(string.Format("  Fqdn:          {0}", setting.ArrayFqdn));
                                WriteVerbose(string.Format("  IsDefault:     {0}", setting.IsDefaultStorageSystem()));
                                WriteVerbose(string.Format("  IsGuidOk:      {0}", setting.IsArrayGuidValid()));
                                WriteVerbose(string.Format("  Port:          {0}", setting.Port));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed check does not abort; its message is kept so the user can
                            // choose below whether to save anyway.
                            lastValidateSettingException = GetExceptionMessage(ex);
                        }

                        if (!string.IsNullOrEmpty(lastValidateSettingException))
                        {
                            confirmationMessage = String.Format(
                                "Failed to validate the storage system '{0}', settings (e.g. credentials) were not saved. Details: {1}",
                                setting.StorageSystemDescription,
                                lastValidateSettingException);

                            queryMessage = String.Format(
                                "Failed to validate the storage system '{0}'. Do you want to save the settings (e.g. credentials) anyway? Details: {1}",
                                setting.StorageSystemDescription,
                                lastValidateSettingException);

                            shouldProcessReason = ShouldProcessReason.None;

                            // Accepting this second prompt leaves continueToStore true, so the
                            // setting is saved even though the connection check failed.
                            if (!ShouldProcess(confirmationMessage, queryMessage, MyCmdletName, out shouldProcessReason))
                            {
                                if (shouldProcessReason != ShouldProcessReason.WhatIf)
                                {
                                    error = new Exception(string.Format(
                                        "The new settings for the storage system '{0}' could not be used to connect to the storage system Details: {1}.",
                                        setting.StorageSystemDescription,
                                        lastValidateSettingException));
                                }
                                continueToStore = false;
                            }
                        }
                    }
                }
            }

            if (error != null)
            {
                // The list always holds the one setting built by ValidateSettingRanges, so index 0
                // is the setting that failed.
                string targetObject = settings[0].StorageSystemName;

                ThrowTerminatingError(
                        new ErrorRecord(
                        error,
                        "Setting validation failed",
                        ErrorCategory.InvalidArgument,
                        targetObject
                        ));
            }

            return continueToStore;
        }

        /// <summary>
        /// Writes the settings through HostConfiguration and then checks IsFailed on each one. A
        /// failed setting becomes a non-terminating error carrying its m_exception. Every other
        /// setting is written to the pipeline as a StorageSystemSettingValues object. An exception
        /// from the save call itself becomes a terminating error.
        /// </summary>
        private void SaveStorageSystemConfigSettings(ref List<StorageSystemSetting> settings)
        {
            try
            {
                m_config.SetStorageSystemSettings(ref settings);

                WriteVerbose("Saved settings:");

                foreach (StorageSystemSetting setting in settings)
                {
                    if (setting.IsFailed())
                    {
                        WriteError(new ErrorRecord(
                            setting.m_exception,
                            "Failed to save setting",
                            ErrorCategory.InvalidOperation,
                            setting.StorageSystemName
                            ));
                    }
                    else
                    {
                        // Wrapping the setting gives the caller its address, a PSCredential, the
                        // port, the version, the default flag and the GUID as the cmdlet's output.
                        StorageSystemSettingValues storageSystemSettingValues = new StorageSystemSettingValues(setting);
                        WriteObject(storageSystemSettingValues);
                    }
                }
            }
            catch (Exception e)
            {
                ThrowTerminatingError(new ErrorRecord(
                        e,
                        "Settings save failed",
                        ErrorCategory.InvalidArgument,
                        this
                        ));
            }
        }

        /// <summary>
        /// InitializeDefaultPropertyValues - After each process record, reset the port to its default value.       
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            m_Port = null;
        }
    }

    /// <summary>
    /// Adds the connection settings of a storage system under an alternate cmdlet name.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "TdpStorageSystem", DefaultParameterSetName = PARAMSET_BYCREDENTIALS, SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class AddStorageSystemTdps : AddDpsStorageSystem
    {
        /// <summary>
        /// Adds its own begin and end debug lines around the base ProcessRecord, so each record
        /// logs both pairs.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(string.Format("{0} - Process record begin", MyCmdletName));
                base.ProcessRecord();
            }
            finally
            {
                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }
    }

}
