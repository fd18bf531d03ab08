/*
 * Implements Remove-TdpStorageSystem, which deletes saved storage system connection settings from
 * the host configuration, selected either by one or more addresses or as the default setting.
 * DoProcessRecord builds a list of settings from the parameter set and asks for confirmation of
 * each entry in ValidateSettingsRemoval. Only when that returns true are all entries removed by
 * name in one RemoveStorageSystemSettings call. Failed removals become non-terminating errors, and
 * removed settings reach the pipeline only with PassThru.
 */
namespace Mivenor.Dp.Client.Powershell.Snapin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using DraleLin;

    /// <summary>
    /// Removes connection and settings information for the a specific storage system (e.g. Array or FC router connection).
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "TdpStorageSystem", DefaultParameterSetName = "ByName", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveTdpStorageSystem : TDataProtectionCmdlet
    {
        /// <summary>
        /// Mivenor storage system address (e.g. name of "ip address) where storage is located to remove settings for.
        /// </summary>
        [Alias(new[] { "Name" })]
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = PARAMSET_BYNAME, HelpMessage = "Mivenor storage system address or name (e.g. IP address 10.10.10.217) of connection settings to remove.")]
        public string[] StorageSystemAddress { get; set; }

        /// <summary>
        /// True to remove default settings, false to ignore it (for use when removing settings by name).
        /// </summary>
        [Alias(new []{"Default"})]
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, ParameterSetName = PARAMSET_BYDEFAULTSETTING, HelpMessage = "Indicates settings that are the default used for connecting to systems that aren't specifically configured.")]
        public SwitchParameter DefaultSetting { get; set; }

        /// <summary>
        /// True to pass settings through the pipeline, false to ignore it.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Parameter to output removed settings to the pipeline")]
        public SwitchParameter PassThru { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Parameter to indicate its ok to remove existing settings without confirming with a user prompt first.")]
        public SwitchParameter Force { get; set; }


        private const string PARAMSET_BYNAME = "ByName";
        private const string PARAMSET_BYDEFAULTSETTING = "ByDefaultSetting";
        /// <summary>
        /// Used only for the single removal call in RemoveStorageSystemConfigSettings.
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
                this.InitializeDefaultPropertyValues();
                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }
        
        private void DoProcessRecord()
        {
            try
            {
                var settings = new List<StorageSystemSetting>();
                this.ValidateSettingRanges(ref settings);

                if (!this.ValidateSettingsRemoval(ref settings))
                {
                    return;
                }

                this.RemoveStorageSystemConfigSettings(ref settings);
            }
            catch (Exception ex)
            {
                // Exceptions from the three steps, nested terminating errors included, are
                // re-raised here with only their message text under this error id.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Remove storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }

        /// <summary>
        /// Set up the settings to be used to save out.
        /// </summary>
        /// <param name="settings">Storage system settings to match with parameters</param>
        private void ValidateSettingRanges(ref List<StorageSystemSetting> settings)
        {
            // ByName yields one setting per address, in the given order; an address that
            // IsDefaultSetting recognises is also flagged as the default setting.
            if (string.Compare(this.ParameterSetName, PARAMSET_BYNAME) == 0)
            {
                // Otherwise, target the specific storage system(s).
                foreach (string storageSystemAddress in this.StorageSystemAddress)
                {
                    var setting = new StorageSystemSetting();
                    setting.StorageSystemName = storageSystemAddress;
                    if (StorageSystemSetting.IsDefaultSetting(storageSystemAddress))
                    {
                        setting.SetDefaultStorageSystem(true);
                    }
                    settings.Add(setting);
                }

                return;
            }

            // ByDefaultSetting yields a single setting that carries only the default flag; its
            // name is whatever the parameterless constructor leaves.
            if (string.Compare(this.ParameterSetName, PARAMSET_BYDEFAULTSETTING) == 0)
            {
                var setting = new StorageSystemSetting();
                setting.SetDefaultStorageSystem(true);
                settings.Add(setting);
            }
        }

        /// <summary>
        /// Validate the setting for removal approval.
        /// </summary>
        /// <param name="settings">Storage system settings to match with parameters</param>
        private bool ValidateSettingsRemoval(ref List<StorageSystemSetting> settings)
        {
            // A refusal on any entry sets doSaveSetting false, so one declined prompt cancels the
            // removal of every listed setting, not just that one.
            var doSaveSetting = true;
            var failure = (Exception)null;
            
            foreach (StorageSystemSetting settingIn in settings)
            {
                // -Force skips the prompt for every entry, but not a -WhatIf dry run.
                if ( this.Force && !this.MyInvocation.BoundParameters.ContainsKey("WhatIf")) 
                {
                    this.WriteVerbose("No setting confirmation will be done because the force switch is true");
                    continue;
                }
 
                // Ok to overwrite?
                string caption = string.Format("The connection settings for the storage system '{0}' will be removed from the host configuration."
                    , settingIn.StorageSystemDescription);
                string verboseDescription = string.Format("Would you like to remove the connection settings for the storage system '{0}' from the host configuration?"
                    , settingIn.StorageSystemDescription);

                var shouldprocessReason = ShouldProcessReason.None;
                // Outside WhatIf the refusal is kept as a failure. Under WhatIf the entries are
                // only described, and the method returns false without an error.
                if (!this.ShouldProcess(caption, verboseDescription, this.MyCmdletName, out shouldprocessReason))
                {
                    if (shouldprocessReason != ShouldProcessReason.WhatIf)
                    {
                        failure = new Exception(string.Format("Failed to confirm: {0}", caption));
                    }

                    doSaveSetting = false;
                }
            }

            if (failure != null)
            {
                // Only the last refusal is reported, targeted at the first setting's description;
                // DoProcessRecord re-raises it under its own error id.
                ThrowTerminatingError(new ErrorRecord(failure, "Setting validation failed", ErrorCategory.InvalidArgument, settings[0].StorageSystemDescription));
            }

            return doSaveSetting;
        }

        /// <summary>
        /// Remove the data from the host configuration.
        /// </summary>
        /// <param name="settings">Storage system settings to remove</param>
        private void RemoveStorageSystemConfigSettings(ref List<StorageSystemSetting> settings)
        {
            try
            {
                this.WriteVerbose("Removing settings...");
                // Settings are removed by name only, through GetSettingNames, and the returned
                // list tells for each entry whether its removal failed.
                var removedSettings = m_config.RemoveStorageSystemSettings(this.GetSettingNames(settings));
                this.WriteVerbose("  removed settings:");
                foreach (StorageSystemSetting HostConfigSetting in removedSettings)
                {
                    if (HostConfigSetting.IsFailed())
                    {
                        // A failed entry does not stop the loop, so the other removed settings are
                        // still reported or passed through.
                        this.WriteError(new ErrorRecord(HostConfigSetting.m_exception, "Failed to remove storage system settings", ErrorCategory.InvalidOperation, HostConfigSetting.StorageSystemDescription));
                    }
                    else if (this.PassThru)
                    {
                        var valuesObject = new StorageSystemSettingValues(HostConfigSetting);
                        this.WriteObject(valuesObject);
                    }
                }
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(ex, "Settings removal failed", ErrorCategory.InvalidArgument, this));
            }
        }

        /// <summary>
        /// Initialize this cmdlet's properties.
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
        }
    }
}
