/*
 * Implements the Get-TdpStorageSystem cmdlet, which reads stored connection settings for storage
 * systems and writes them to the pipeline. For each record, the bound parameters become a list of
 * requested StorageSystemSetting entries. Their names go to one HostConfiguration lookup. Each
 * result that succeeded is written as a StorageSystemSettingValues object, and each that failed as
 * a non-terminating error. The parameter set picks the request: named addresses, or a single
 * default entry.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using DraleLin;

namespace Mivenor.Dp.Client.Powershell.Snapin
{
    [Cmdlet(VerbsCommon.Get, "TdpStorageSystem",
        DefaultParameterSetName = "ByName",
        SupportsShouldProcess = false,
        ConfirmImpact = ConfirmImpact.None)]
    public class GetTdpStorageSystem : TDataProtectionCmdlet
    {
        #region Parameters

        /// <summary>
        /// Under ByName with nothing bound, the field keeps its initial single entry ".*", so the
        /// lookup still receives one name. Because it binds by property name, piped objects
        /// carrying StorageSystemAddress or Name supply it per record.
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            Position = 0,
            ParameterSetName = PARAMSET_BYNAME,
            HelpMessage="Mivenor storage system address or name (e.g. IP address 10.10.10.217) whose connection settings will be retrieved.")]
        [ValidateNotNullOrEmpty()]
        [Alias("Name")]
        public string[] StorageSystemAddress
        {
            get
            {
                return m_StorageSystemAddresses;
            }
            set
            {
                m_StorageSystemAddresses = value;
            }
        }

        /// <summary>
        /// Only the parameter set this selects matters. ValidateSettingRanges tests
        /// ParameterSetName and never reads the switch value, so -DefaultSetting:$false still
        /// requests the default entry.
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

        #endregion

        /// <summary>
        /// The finally block resets the address list even after a terminating error, so the next
        /// record starts from ".*" unless it binds its own addresses.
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
                InitializeDefaultPropertyValues();

                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }

        /// <summary>
        /// Any exception from building or looking up the request list ends the pipeline with an
        /// error that keeps only the original message, not its type or stack.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                List<StorageSystemSetting> settings = new List<StorageSystemSetting>();

                ValidateSettingRanges(ref settings);

                GetStorageSystemConfigSettings(ref settings);
            }
            catch (Exception e)
            {
                ThrowTerminatingError(new ErrorRecord(
                    new Exception(e.Message), 
                    "Reading storage system settings failed", 
                    ErrorCategory.InvalidResult, 
                    this));
            }
        }

        #region Private Methods

        /// <summary>
        /// Nothing is range-checked here; it only fills the request list. Under ByName each address
        /// becomes one entry, flagged as default when IsDefaultSetting accepts it, and duplicate
        /// addresses give duplicate entries. Under ByDefaultSetting one unnamed default entry is
        /// added. Any other set leaves the list empty.
        /// </summary>
        private void ValidateSettingRanges(ref List<StorageSystemSetting> settings)
        {
            if (string.Compare(ParameterSetName, PARAMSET_BYNAME) == 0)
            {
                StorageSystemSetting setting;
                foreach (string system in this.StorageSystemAddress)
                {
                    setting = new StorageSystemSetting();
                    ((StorageSystemSettingItems)setting).StorageSystemName = system;

                    if (StorageSystemSetting.IsDefaultSetting(system))
                    {
                        setting.SetDefaultStorageSystem(true);
                    }

                    settings.Add(setting);
                }
            }
            else if (string.Compare(ParameterSetName, PARAMSET_BYDEFAULTSETTING) == 0)
            {
                StorageSystemSetting setting = new StorageSystemSetting();
                setting.SetDefaultStorageSystem(true);

                settings.Add(setting);
            }
        }

        /// <summary>
        /// Each returned setting is handled on its own, so one failed system yields an error whose
        /// target is its description while the others are still written. Only an exception from the
        /// lookup call itself stops the pipeline.
        /// </summary>
        private void GetStorageSystemConfigSettings(ref List<StorageSystemSetting> settings)
        {
            List<StorageSystemSetting> results = new List<StorageSystemSetting>();

            try
            {
                results = m_config.GetStorageSystemSettings(GetSettingNames(settings));
                WriteVerbose("Retrieved settings:");

                foreach (StorageSystemSetting setting in results)
                {
                    if(setting.IsFailed())
                    {
                        WriteError(new ErrorRecord(
                            setting.m_exception,
                            "Failed to read storage system setting",
                            ErrorCategory.InvalidOperation,
                            setting.StorageSystemDescription));
                    }
                    else
                    {
                        StorageSystemSettingValues storageSystemSetting = new StorageSystemSettingValues(setting);
                        WriteObject(storageSystemSetting);
                    }
                }
            }
            catch (Exception e)
            {
                ThrowTerminatingError(new ErrorRecord(
                    e, "Settings read failed",
                    ErrorCategory.InvalidArgument,
                    this));
            }
        }

        /// <summary>
        /// Restores the same single ".*" entry as the field initializer.
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
            this.m_StorageSystemAddresses = new string[1] { ".*" };
        }

        #endregion

        #region Private Data

        private const string PARAMSET_BYNAME = "ByName";
        private const string PARAMSET_BYDEFAULTSETTING = "ByDefaultSetting";

        /// <summary>
        /// One configuration reader per cmdlet instance, reused for every record.
        /// </summary>
        private HostConfiguration m_config = new HostConfiguration();

        private string[] m_StorageSystemAddresses = new string[]{ ".*" };

        #endregion
    }
}
