/*
 * Base cmdlet class shared by the snap-in's commands. It gives them the invoked command name for
 * debug text, flattening of exception messages, conversion of settings to names, and checks for
 * administrator rights and verbose mode.
 */
using System;
using System.Security;
using System.Management.Automation;
using System.Collections.Generic;

using DraleLin;
using System.Security.Principal;

namespace Dps.Client.Powershell.Snapin 
{
    public  class TDataProtectionCmdlet : PSCmdlet
    {
        internal const string DPS_CMDLET_PREFIX             = "Idps";
        
        /// <summary>
        /// Returns the name the command was invoked under, so subclasses report their own cmdlet
        /// name.
        /// </summary>
        protected string MyCmdletName
        {
            get { return this.MyInvocation.MyCommand.Name; }
        }

        /// <summary>
        /// Joins the messages down the InnerException chain with single spaces and skips empty
        /// inner messages: outer "A", inner "", innermost "B" gives "A B".
        /// </summary>
        protected string GetExceptionMessage(Exception ex)
        {
            string message = ex.Message;
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                if (!String.IsNullOrEmpty(ex.Message))
                {
                    message = message + " " + ex.Message;
                }
            }
            return message;
        }

        /// <summary>
        /// Keeps list order and one entry per setting, including duplicate or null names.
        /// </summary>
        protected string[] GetSettingNames(List<StorageSystemSetting> settings)
        {
            List<string> settingNames = new List<string>();
            foreach (StorageSystemSetting setting in settings)
            {
                settingNames.Add(setting.StorageSystemName);
            }
            return settingNames.ToArray();
        }


        //
        // Determine if the user is running as administrator
        //
        public bool IsRunningAsAdministrator()
        {
            // Starts as true, so if looking up the Windows identity throws, the caller is treated
            // as an administrator.
            bool hasAdministrativeRight = true;

            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                hasAdministrativeRight = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
            }

            return hasAdministrativeRight;
        }

        /// <summary>
        /// An explicit -Verbose wins, so -Verbose:$false gives false even when VerbosePreference is
        /// Continue. Otherwise any preference other than SilentlyContinue counts as verbose, and a
        /// failed lookup or cast gives false.
        /// </summary>
        public bool IsVerboseMode()
        {
            bool isVerboseMode = false;

            try
            {
                bool containsKey = MyInvocation.BoundParameters.ContainsKey("Verbose");
                if (containsKey)
                {
                    isVerboseMode = ((SwitchParameter)MyInvocation.BoundParameters["Verbose"]).ToBool();
                }
                else
                {
                    isVerboseMode = ((ActionPreference)base.GetVariableValue("VerbosePreference") != ActionPreference.SilentlyContinue);
                }
              
            }
            catch
            {
            }

            return isVerboseMode;
        }
     }
}
