/*
 * Reads and removes the host's stored connection settings for storage systems, addressed either by
 * a list of names or by a switch that selects the default setting. Both cmdlets first turn their
 * parameters into a list of StorageSystemSetting objects, one per name or a single default entry.
 * Only the names are then passed, through GetSettingNames, to a HostConfiguration instance.
 * Removal asks for confirmation per setting and removes nothing if any is declined. Per-setting
 * failures returned by HostConfiguration become non-terminating errors, while an exception from
 * the call itself stops the cmdlet.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Collections.Generic;

using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    //
    // Remove the DPS storage system configuration settings
    //
    [Cmdlet(VerbsCommon.Remove, "IdpsStorageSystem", DefaultParameterSetName = PARAMSET_BYNAME, SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.High)]
    public class RemoveDpsStorageSystem : TDataProtectionCmdlet
    {
        // 
        // By Name Setting
        //
        [Parameter(Mandatory = true,
                   Position = 0,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   ParameterSetName = PARAMSET_BYNAME,
                   HelpMessage = "Storage system address or DNS name (e.g. IP address 10.10.10.217) of connection settings to remove.")]
        [Alias("Name")]
        [ValidateNotNullOrEmpty]
        public string[] StorageSystemAddress
        {
            // Mandatory only in the ByName set; ValidateNotNullOrEmpty rejects a null array and
            // null or empty elements.
            get;
            set;
        }


        /// <summary>
        /// Binding this switch picks the ByDefaultSetting parameter set; the code then branches on
        /// ParameterSetName, not on the switch's value.
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   ParameterSetName = PARAMSET_BYDEFAULTSETTING,
                   HelpMessage = "Indicates settings that are the default used for connecting to systems that aren't specifically configured.")]
        [Alias("Default")]
        public SwitchParameter DefaultSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Without this switch, successful removals produce no pipeline output; failures are
        /// reported either way.
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Parameter to output removed settings to the pipeline")]
        public SwitchParameter PassThru
        {
            get;
            set;
        }

        /// <summary>
        /// With Force and no WhatIf, ShouldProcess is never called, so the automatic prompt that
        /// ConfirmImpact High would trigger is skipped as well.
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Parameter to indicate its ok to remove existing settings without confirming with a user prompt first.")]
        public SwitchParameter Force
        {
            get;
            set;
        }

        // const strings
        private const string PARAMSET_BYNAME  = "ByName";
        /// <summary>
        /// ValidateSettingRanges compares ParameterSetName against these names case-sensitively, so
        /// they must match the ParameterSetName values on the attributes exactly.
        /// </summary>
        private const string PARAMSET_BYDEFAULTSETTING  = "ByDefaultSetting";
        
        /// <summary>
        /// Runs once per pipeline record, since StorageSystemAddress can be bound by property name
        /// from each input object.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin", MyCmdletName));

                DoProcessRecord();               
                    
                base.ProcessRecord();
            }
            finally
            {  
                InitializeDefaultPropertyValues();
 
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }
        }
        
        /// <summary>
        /// Order matters here: settings are built, then all of them are confirmed, and only if
        /// every confirmation succeeds is any of them removed. A terminating error raised inside is
        /// caught and re-raised with just its message.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {

                //
                // validate and setup our setting for removal
                //
                List<StorageSystemSetting> settings = new List<StorageSystemSetting>();

                ValidateSettingRanges(  ref settings );
               
                
                if(! ValidateSettingsRemoval( ref settings))
                {
                    return;
                }

                RemoveStorageSystemConfigSettings( ref settings);
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Remove storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }
        
        /// <summary>
        /// Builds the work list without checking any values. In the ByName set it adds one setting
        /// per address, and a name recognised by IsDefaultSetting is also flagged as the default.
        /// In the ByDefaultSetting set it adds a single unnamed setting flagged as default. If
        /// neither set name matches, the list stays empty.
        /// </summary>
        private void ValidateSettingRanges( ref List<StorageSystemSetting> settings )
        {
            if (String.Compare(ParameterSetName, PARAMSET_BYNAME) == 0)
            {
                foreach (string storageSystemName in StorageSystemAddress)
                {
                    StorageSystemSetting setting = new StorageSystemSetting();
                    setting.StorageSystemName = storageSystemName;
                    if (StorageSystemSetting.IsDefaultSetting(storageSystemName))
                    {
                        setting.SetDefaultStorageSystem(true);
                    }
                    settings.Add(setting);
                }
            }
            else if (String.Compare(ParameterSetName, PARAMSET_BYDEFAULTSETTING) == 0)
            {
                StorageSystemSetting setting = new StorageSystemSetting();
                setting.SetDefaultStorageSystem(true);
                settings.Add(setting);
            }
        }
        
        /// <summary>
        /// Returns false if any setting is declined, so a partial confirmation removes nothing. A
        /// WhatIf answer only clears the result, while a real refusal records an exception that is
        /// thrown after the loop. Example: for addresses A, B and C where only B is declined, the
        /// exception message names B but the error record's target is A, the first setting. An
        /// empty list returns true without prompting.
        /// </summary>
        private bool ValidateSettingsRemoval( ref List<StorageSystemSetting> settings )
        {
            bool result = true;
            Exception exception = null;
            foreach (StorageSystemSetting sysSetting in settings)
            {
                // With Force, ShouldProcess is called only under WhatIf, so Force skips the
                // confirmation but not the dry run.
                if (Force && !MyInvocation.BoundParameters.ContainsKey("WhatIf"))
                {
                    WriteVerbose("No setting confirmation will be done because the force switch is true");
                }
                else
                {
                    string target = String.Format("The connection settings for the storage system '{0}' will be removed from the host configuration.", sysSetting.StorageSystemDescription);
                    string query = String.Format("Would you like to remove the connection settings for the storage system '{0}' from the host configuration?", sysSetting.StorageSystemDescription);
                    ShouldProcessReason reason;
                    // This overload reports why it returned false, which tells a -WhatIf dry run
                    // apart from a user saying no.
                    if (!ShouldProcess(target, query, MyCmdletName, out reason))
                    {
                        if (reason != ShouldProcessReason.WhatIf)
                        {
                            exception = new Exception(string.Format("Failed to confirm: {0}", target));
                        }
                        result = false;
                    }
                }
            }
            if (exception != null)
            {
                // Raised inside DoProcessRecord's try, so it is caught there and re-raised with
                // only its message.
                ThrowTerminatingError(new ErrorRecord(exception, "Setting validation failed", ErrorCategory.InvalidArgument, settings[0].StorageSystemDescription));
            }
            return result;
        }

        /// <summary>
        /// Names are passed in list order. Each returned setting carries its own failure state, so
        /// one bad entry is reported through WriteError and the loop goes on to the rest.
        /// </summary>
        private void RemoveStorageSystemConfigSettings( ref List<StorageSystemSetting> settings )
        {
            try
            {
                WriteVerbose("Removing settings...");
                List<StorageSystemSetting> results = m_config.RemoveStorageSystemSettings(GetSettingNames( settings ) );

                WriteVerbose("  removed settings:");
                //
                // report write error for items that had failures getting set
                //
                foreach (StorageSystemSetting setting in results)
                {
                    if (setting.IsFailed())
                    {
                        WriteError(new ErrorRecord(setting.m_exception, "Failed to remove storage system settings", ErrorCategory.InvalidOperation, setting.StorageSystemDescription));
                    }
                    else if( PassThru )
                    {
                        StorageSystemSettingValues outputSetting = new StorageSystemSettingValues(setting );
                        WriteObject(outputSetting);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only an exception from the HostConfiguration call or the loop itself ends the
                // cmdlet here.
                ThrowTerminatingError(new ErrorRecord(ex, "Settings removal failed", ErrorCategory.InvalidArgument, this));
            }
        }

        private void InitializeDefaultPropertyValues()
        {
            
        }

        // members
        private HostConfiguration m_config = new HostConfiguration();
    }

    //
    // Get the list of DPS storage system configuration settings
    //
    [Cmdlet(VerbsCommon.Get, "IdpsStorageSystem", DefaultParameterSetName = PARAMSET_BYNAME, SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class GetDpsStorageSystem : TDataProtectionCmdlet
    {
        // backing fields
        private string[] m_StorageSystemAddresses = new string[] {".*"};

        // 
        // By Name Default setting
        //
        [Parameter(Mandatory = false,
                   Position = 0,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   ParameterSetName = PARAMSET_BYNAME,
                   HelpMessage = "Storage system network address or DNS (e.g. IP address 10.10.10.217) whose connection settings will be retrieved.")]
        [ValidateNotNullOrEmpty]
        [Alias("Name")]
        public string[] StorageSystemAddress
        {
            // Defaults to the single entry ".*", so a call without addresses still uses the ByName
            // set and passes that entry on as a name.
            get { return m_StorageSystemAddresses; }
            set { m_StorageSystemAddresses = value; }
        }

        [Parameter(Mandatory = false,
                   ValueFromPipeline = false,
                   ValueFromPipelineByPropertyName = true,
                   ParameterSetName = PARAMSET_BYDEFAULTSETTING,
                   HelpMessage = "Indicates settings that are the default used for connecting to systems that aren't specifically configured.")]
        [Alias("Default")]
        public SwitchParameter DefaultSetting
        {
            // As in the remove cmdlet, this switch only selects the ByDefaultSetting set.
            get;
            set;
        }

        // const strings
        private const string PARAMSET_BYNAME  = "ByName";
        private const string PARAMSET_BYDEFAULTSETTING  = "ByDefaultSetting";

        /// <summary>
        /// The finally block resets StorageSystemAddress after every record, even a failed one.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin", MyCmdletName));

                DoProcessRecord();               
                    
                base.ProcessRecord();
            }
            finally
            {  
                InitializeDefaultPropertyValues();
 
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }
        }
        
        private void DoProcessRecord()
        {
            try
            {
                //
                // Process all of the names we're give and look up the status for them
                //
                List<StorageSystemSetting> settings = new List<StorageSystemSetting>();

                // Same construction as in the remove cmdlet; with no address given, the default
                // entry becomes one setting named ".*".
                ValidateSettingRanges(ref settings);
               
                GetStorageSystemConfigSettings(ref settings);
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Reading storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }

        private void ValidateSettingRanges(ref List<StorageSystemSetting> settings)
        {
            if (String.Compare(ParameterSetName, PARAMSET_BYNAME) == 0)
            {
                foreach (string storageSystemName in StorageSystemAddress)
                {
                    StorageSystemSetting setting = new StorageSystemSetting();
                    setting.StorageSystemName = storageSystemName;
                    if (StorageSystemSetting.IsDefaultSetting(storageSystemName))
                    {
                        setting.SetDefaultStorageSystem(true);
                    }
                    settings.Add(setting);
                }
            }
            else if (String.Compare(ParameterSetName, PARAMSET_BYDEFAULTSETTING) == 0)
            {
                StorageSystemSetting setting = new StorageSystemSetting();
                setting.SetDefaultStorageSystem(true);
                settings.Add(setting);
            }
        }

        // lookup the settings for the names
        private void GetStorageSystemConfigSettings(ref List<StorageSystemSetting> settings)
        {
            List<StorageSystemSetting> results = new List<StorageSystemSetting>();
            try
            {
                // Results are written in the order HostConfiguration returns them.
                results = m_config.GetStorageSystemSettings( GetSettingNames( settings ) );
                
                WriteVerbose("Retrieved settings:");
                //
                // report write error for items that had failures getting set
                //
                foreach (StorageSystemSetting setting in results)
                {
                    // A failed entry is reported as a non-terminating error and the other settings
                    // are still written; unlike removal, successful results are always output.
                    if (setting.IsFailed())
                    {
                        WriteError(new ErrorRecord(setting.m_exception, "Failed to read storage system setting", ErrorCategory.InvalidOperation, setting.StorageSystemDescription));
                    }
                    else
                    {
                       
                        StorageSystemSettingValues outputSetting = new StorageSystemSettingValues(setting );
                        WriteObject(outputSetting);
                    }
                }
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(ex, "Settings read failed", ErrorCategory.InvalidArgument, this));
            }
        }

        private void InitializeDefaultPropertyValues()
        {
            // Parameters bound by property name keep their value on the cmdlet instance between
            // records. Without this reset, a later input object that lacks an address would reuse
            // the previous one instead of ".*".
            StorageSystemAddress = new string[] { ".*" };
        }

        // members
        private HostConfiguration m_config = new HostConfiguration();
    }
}
