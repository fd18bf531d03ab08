/*
 * Implements Add-TdpStorageSystem, which builds one storage system setting from the bound
 * parameters, can confirm and test-connect it, and writes it into the host configuration.
 * ProcessRecord calls DoProcessRecord, which runs three steps in order. ValidateSettingRanges
 * builds a single-entry list. ValidateSettingsWork prompts, can rewrite the address to an
 * array-wide connection, and verifies the connection. SaveStorageSystemConfigSettings runs only
 * when ValidateSettingsWork returns true. The list is passed by reference through all three steps,
 * and m_config is the one HostConfiguration instance used both to look up existing settings and to
 * save them.
 */
namespace Mivenor.Dp.Client.Powershell.Snapin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Management.Automation;
    using System.Net;
    using System.Security;

    using DraleLin;

    /// <summary>
    /// Adds or sets connection and settings information for the a specific storage system (e.g. Array or FC router connection).
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "TdpStorageSystem", DefaultParameterSetName = "ByCredentials", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class AddStorageSystem : TDataProtectionCmdlet
    {
        /// <summary>
        /// Mivenor storage system address (e.g. name of "ip address) where storage is located to snapshot.
        /// </summary>
        [Alias(new [] {"Name"})]
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage="Mivenor storage system address (e.g. IP address 10.10.10.217) where storage is located to snapshot")]
        [ValidateStorageSystemAddress]
        public string StorageSystemAddress { get; set; }

        /// <summary>
        /// Used in the ByCredentials set; the Credential attribute lets a bare user name be bound
        /// and turned into a PSCredential. ValidateSettingRanges takes the NetworkCredential form
        /// from it.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = PARAMSET_BYCREDENTIALS, HelpMessage = "User name and password credentials used to login to the Mivenor storage system (e.g. Array).")]
        [Credential]
        public PSCredential Credential { get; set; }

        /// <summary>
        /// Password to login to storage system (e.g. Array) where storage is located.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = PARAMSET_BYCLEARTEXTPASSWORD, HelpMessage="Password to login to Mivenor storage system (e.g. Array) where storage is located.")]
        public string Password { get; set; }

        /// <summary>
        /// User name login ot Mivenor storage system (e.g. Array) where storage is located.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = PARAMSET_BYCLEARTEXTPASSWORD, HelpMessage="User account to login to Mivenor storage system where the LUNs are located.")]
        [ValidateNotNullOrEmpty]
        public string Username { get; set; }

        /// <summary>
        /// ValidateSettingRanges compares these names with ParameterSetName, and the setting's
        /// address, credentials and port are filled only when one of them matches.
        /// </summary>
        private const string PARAMSET_BYCREDENTIALS = "ByCredentials";
        private const string PARAMSET_BYCLEARTEXTPASSWORD = "ByClearTextPassword";
        /// <summary>
        /// Port override; null means the Port property falls back to 443. It is cleared by
        /// InitializeDefaultPropertyValues after every record, so a value never carries over to the
        /// next pipeline record.
        /// </summary>
        private ushort? m_Port;

        /// <summary>
        /// HTTPS port for REST endpoint on the mivenor storage system (e.g. Array) where storage is located.
        /// </summary>
        private ushort Port
        {
            get
            {
                return m_Port ?? 443;
            }
        }

        /// <summary>
        /// Makes ValidateSettingsWork accept the entry unchecked. There is no array-wide rewrite,
        /// no prompt and no connection test, so the setting is saved exactly as
        /// ValidateSettingRanges built it.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Parameter to indicate its ok to overwrite existing settings without confirming with a user prompt first.")]
        public SwitchParameter Force { get; set; }

        /// <summary>
        /// Marks the setting as the default one; combining it with ArrayWideConnection is rejected
        /// in ValidateSettingRanges.
        /// </summary>
        [Alias(new []{"DefaultConnection", "DefaultCredentials"})]
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates settings that will become the default used for connecting to systems that aren't specifically configured.")]
        public SwitchParameter DefaultSetting { get; set; }

        /// <summary>
        /// Makes ValidateSettingsWork replace the address with the one GetArrayConnection resolves,
        /// before the existence lookup and the prompts; it has no effect when Force is set.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates settings will be used for connecting to the entire array instead of a pool group or controller (if possible).")]
        public SwitchParameter ArrayWideConnection { get; set; }

        /// <summary>
        /// Shared by the existence lookup in ValidateSettingsWork and the write in
        /// SaveStorageSystemConfigSettings.
        /// </summary>
        private HostConfiguration m_config = new HostConfiguration();

        /// <summary>
        /// Process the current request.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(string.Format("{0} - Process record begin", MyCmdletName));
                this.DoProcessRecord();
                base.ProcessRecord();
            }
            finally
            {
                // Runs in finally so the port override is reset even when DoProcessRecord raises a
                // terminating error.
                this.InitializeDefaultPropertyValues();
                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }
        
        /// <summary>
        /// A false from ValidateSettingsWork, which only happens under WhatIf, ends the record
        /// without saving; any other refusal or failure surfaces as an exception instead.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                var settings = new List<StorageSystemSetting>();
                this.ValidateSettingRanges(ref settings);

                if (!this.ValidateSettingsWork(ref settings))
                {
                    return;
                }

                this.SaveStorageSystemConfigSettings(ref settings);
            }
            catch (Exception ex)
            {
                // Exceptions from the three steps, nested terminating errors included, are caught
                // here and re-raised with only their message text under this error id.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Add storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }

        /// <summary>
        /// Override with array wide credentials (e.g. credentials will apply to all Pools in the array) and set storage system to the Array IP address (or FQDN if required).
        /// </summary>
        /// <param name="setting">Current setting</param>
        private void OverrideWithArrayConnection(StorageSystemSetting setting)
        {
            var exceptionMessage = string.Empty;

            try
            {
                // The rewrite happens only when ArrayWideConnection is set and the setting is not
                // the default one; otherwise the setting is left untouched.
                if ( ( ! this.ArrayWideConnection) || ( setting.IsDefaultStorageSystem() ) )
                {
                    return;
                }

                WriteVerbose(string.Format("Attempting to override setting {0} to an array wide connection.", setting.StorageSystemName));
                var factory = new StorageSystemFactory();
                var system = factory.Create(setting.StorageSystemName, setting.ArrayGuid);

                // GetArrayConnection works on a new setting built from this one, and only its
                // StorageSystemName is taken back; the other fields of setting are not assigned
                // here.
                var arraySetting = new StorageSystemSetting(setting); 
                system.GetArrayConnection(arraySetting);
                setting.StorageSystemName = arraySetting.StorageSystemName;
            }
            catch (Exception ex)
            {
                exceptionMessage = this.GetExceptionMessage(ex);
                // The details flatten the inner exception chain via GetExceptionMessage.
                // setting.StorageSystemName still holds the original address if the failure came
                // before the assignment above.
                throw new Exception(string.Format("Failed to override with an array wide connection for {0}, details:{1}", setting.StorageSystemName, exceptionMessage));
            }
        }

        /// <summary>
        /// Set up the settings to be used to save out.
        /// </summary>
        /// <param name="settings">Storage system settings to match with parameters</param>
        private void ValidateSettingRanges(ref List<StorageSystemSetting> settings)
        {
            // Builds exactly one setting. The two parameter sets fill the same fields and differ
            // only in where the credentials come from; the version is fixed at v1 and the array
            // guid starts as TVALUE_UNSUPPORTED.
            var setting = new StorageSystemSetting();

            if (string.Compare(this.ParameterSetName, PARAMSET_BYCREDENTIALS) == 0)
            {
                setting.StorageSystemName = this.StorageSystemAddress;
                // GetNetworkCredential exposes the password as a plain string so it can be held in
                // the NetworkCredential the setting carries.
                setting.Credentials = this.Credential.GetNetworkCredential();
                setting.Port = this.Port;
                setting.Version = "v1";
                setting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            }
            
            if (string.Compare(this.ParameterSetName, PARAMSET_BYCLEARTEXTPASSWORD) == 0)
            {
                setting.StorageSystemName = this.StorageSystemAddress;
                setting.Credentials = new NetworkCredential(this.Username, this.Password);
                setting.Port = this.Port;
                setting.Version = "v1";
                setting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
            }

            if (this.DefaultSetting)
            {
                setting.SetDefaultStorageSystem(true);

                if (this.ArrayWideConnection)
                {
                    // Thrown after the default flag is set and before the setting is added;
                    // DoProcessRecord turns it into a terminating error, so nothing is saved.
                    throw new Exception("Array wide connections are not available for default connections");
                }
            }

            settings.Add(setting);
        }

        /// <summary>
        /// Validate settings work to handle a storage system and confirm they may be written into the host configuration.
        /// </summary>
        /// <param name="settings">Storage system settings to match with parameters</param>
        private bool ValidateSettingsWork(ref List<StorageSystemSetting> settings)
        {
            // doSaveSetting turns false on any refusal. failure keeps the latest refusal that was
            // not a WhatIf. exceptionMessage holds the text of the last failed connection test.
            var doSaveSetting = true;
            var failure = (Exception)null;
            var exceptionMessage = string.Empty; 
            
            foreach (StorageSystemSetting settingIn in settings)
            {
                // With Force the loop skips straight to the next entry, leaving doSaveSetting true
                // for this one.
                if ( this.Force) 
                {
                    this.WriteVerbose("No setting confirmation will be done because the force switch is true");
                    continue;
                }
                
                this.WriteVerbose("Initial setting to validate working:");
                this.WriteVerbose(string.Format("  StorageSystem: {0}", settingIn.StorageSystemName));
                this.WriteVerbose(string.Format("  Version:       {0}", settingIn.Version));
                this.WriteVerbose(string.Format("  Guid:          {0}", settingIn.ArrayGuid));
                this.WriteVerbose(string.Format("  Fqdn:          {0}", settingIn.ArrayFqdn));
                this.WriteVerbose(string.Format("  IsDefault:     {0}", settingIn.IsDefaultStorageSystem()));
                this.WriteVerbose(string.Format("  IsGuidOk:      {0}", settingIn.IsArrayGuidValid()));
                this.WriteVerbose(string.Format("  Port:          {0}", settingIn.Port));
                this.WriteVerbose(string.Format("  Pipeline:      {0} of {1} array:{2}", MyInvocation.PipelinePosition, MyInvocation.PipelineLength, this.ArrayWideConnection));

                // Runs before the existence lookup and the prompts, so both use the array-wide
                // address when the rewrite applies.
                this.OverrideWithArrayConnection(settingIn);

                // Ok to overwrite?
                string caption = string.Format("The connection settings for the storage system '{0}' will be written into the host configuration."
                    , settingIn.StorageSystemDescription);
                string verboseDescription = string.Format("Would you like to write the connection settings for the storage system '{0}' into the host configuration?"
                    , settingIn.StorageSystemDescription);

                // Looks up saved settings under the possibly rewritten name. When GetFailedSetting
                // returns null for that lookup, the prompt text switches to the overwrite wording.
                string[] qwerty = new string[] { settingIn.StorageSystemName };
                var addList = m_config.GetStorageSystemSettings(qwerty);
                if (m_config.GetFailedSetting(addList) == null)
                {
                    caption = string.Format("The new settings for the storage system '{0}' would overwrite the existing settings found"
                    , settingIn.StorageSystemDescription);
                    verboseDescription = string.Format("The settings for the storage system '{0}' already exist would like to overwrite them?"
                    , settingIn.StorageSystemDescription);
                }

                var shouldprocessReason = ShouldProcessReason.None;
                // ShouldProcess returns false both for a declined prompt and under WhatIf; the
                // reason tells them apart, and only a real refusal is recorded as a failure.
                // Either way this entry is skipped and nothing will be saved.
                if (!this.ShouldProcess(caption, verboseDescription, this.MyCmdletName, out shouldprocessReason))
                {
                    if (shouldprocessReason != ShouldProcessReason.WhatIf)
                    {
                        failure = new Exception(string.Format("Failed to confirm: {0}", caption));
                    }

                    doSaveSetting = false;
                    continue;
                }

                try
                {
                    var verifyTitle = settingIn.StorageSystemDescription;
                    if (settingIn.IsDefaultStorageSystem())
                    {
                        verifyTitle += string.Format(" (via {0})", this.StorageSystemAddress);
                    }

                    // A default setting given under an address that IsDefaultSetting recognises
                    // skips the connection test and is accepted as it is.
                    if ((settingIn.IsDefaultStorageSystem()) && (StorageSystemSetting.IsDefaultSetting(this.StorageSystemAddress)))
                    {
                        WriteVerbose(string.Format("Settings for {0} not verified for storage system connection, assuming pipe correct", verifyTitle));
                        continue;
                    }
                    
                    WriteVerbose(string.Format("Verifying that settings for {0} can be used to connect to the storage system", verifyTitle));

                    var factory = new StorageSystemFactory();
                    // The system object is created from the address the user typed, not from
                    // settingIn.StorageSystemName, which may hold the array-wide address after the
                    // rewrite.
                    var system = factory.Create(this.StorageSystemAddress, settingIn.ArrayGuid);

                    this.WriteVerbose(" Verifying:");
                    this.WriteVerbose(string.Format("  StorageSystem: {0}", settingIn.StorageSystemName));
                    // A failure here is caught below and kept as exceptionMessage instead of
                    // stopping, so the user can still choose to save the setting.
                    system.VerifyConnectionSettings(settingIn, false);
                    WriteVerbose("   ...validated settings can be used to connect");
                    
                    this.WriteVerbose(" Verified:");
                    this.WriteVerbose(string.Format("  StorageSystem: {0}", settingIn.StorageSystemName));
                    this.WriteVerbose(string.Format("  Version:       {0}", settingIn.Version));
                    this.WriteVerbose(string.Format("  Guid:          {0}", settingIn.ArrayGuid));
                    this.WriteVerbose(string.Format("  Fqdn:          {0}", settingIn.ArrayFqdn));
                    this.WriteVerbose(string.Format("  IsDefault:     {0}", settingIn.IsDefaultStorageSystem()));
                    this.WriteVerbose(string.Format("  IsGuidOk:      {0}", settingIn.IsArrayGuidValid()));
                    this.WriteVerbose(string.Format("  Port:          {0}", settingIn.Port));
                }
                catch(Exception ex)
                {
                    exceptionMessage = this.GetExceptionMessage(ex);
                }

                // After a failed test a second prompt asks whether to save anyway. Declining it,
                // outside WhatIf, becomes the terminating failure; accepting it leaves
                // doSaveSetting as it was.
                if (!string.IsNullOrEmpty(exceptionMessage))
                {
                    caption = string.Format("Failed to validate the storage system '{0}', settings (e.g. credentials) were not saved. Details: {1}", settingIn.StorageSystemDescription, exceptionMessage);
                    verboseDescription = string.Format("Failed to validate the storage system '{0}'. Do you want to save the settings (e.g. credentials) anyway? Details: {1}", settingIn.StorageSystemDescription, exceptionMessage);

                    shouldprocessReason = ShouldProcessReason.None;
                    if (!this.ShouldProcess(caption, verboseDescription, this.MyCmdletName, out shouldprocessReason))
                    {
                        if (shouldprocessReason != ShouldProcessReason.WhatIf)
                        {
                            failure = new Exception(string.Format("The new settings for the storage system '{0}' could not be used to connect to the storage system Details: {1}.", settingIn.StorageSystemDescription, exceptionMessage));
                        }

                        doSaveSetting = false;
                    }
                }
            }


            if (failure != null)
            {
                // Raised only after the loop, so every entry is prompted first. Only the last
                // recorded failure is reported, with the first setting's name as the target.
                ThrowTerminatingError(new ErrorRecord(failure, "Setting validation failed", ErrorCategory.InvalidArgument, settings[0].StorageSystemName));
            }

            // This is false only when every refusal came from WhatIf, because any other refusal
            // ends in the terminating error above.
            return doSaveSetting;
        }

        /// <summary>
        /// Write to the host configuration with the storage system settings.
        /// </summary>
        /// <param name="settings">Storage system settings to match with parameters</param>
        private void SaveStorageSystemConfigSettings(ref List<StorageSystemSetting> settings)
        {
            try
            {
                // The list goes by reference, and entries that SetStorageSystemSettings reports as
                // failed through IsFailed become non-terminating errors. Each saved entry is
                // written to the pipeline as a StorageSystemSettingValues object.
                m_config.SetStorageSystemSettings(ref settings);
                
                this.WriteVerbose("Saved settings:");
                foreach (StorageSystemSetting setting in settings)
                {
                    if (setting.IsFailed())
                    {
                        this.WriteError(new ErrorRecord(setting.m_exception, "Failed to save setting", ErrorCategory.InvalidOperation, setting.StorageSystemName));
                    }
                    else
                    {
                        var valuesObject = new StorageSystemSettingValues(setting);
                        this.WriteObject(valuesObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only errors from the save call itself end the record here; per-entry failures
                // were already written as non-terminating errors. DoProcessRecord then re-raises
                // this error under its own id.
                ThrowTerminatingError(new ErrorRecord(ex, "Settings save failed", ErrorCategory.InvalidArgument, this));
            }
        }

        /// <summary>
        /// Initialize this cmdlet's properties.
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            // Clearing m_Port restores the 443 fallback of the Port property for the next record.
            this.m_Port = null;
        }
    }
}
