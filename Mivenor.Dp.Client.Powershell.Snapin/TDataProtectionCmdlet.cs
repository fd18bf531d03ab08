/*
 * Base class for the snap-in's cmdlets. It supplies the command name used in debug messages, a
 * flattened exception message, the list of setting names passed to the host configuration, and
 * checks for elevation and verbose output.
 */
namespace Mivenor.Dp.Client.Powershell.Snapin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using System.Security.Principal;
    using DraleLin;

    public class TDataProtectionCmdlet : PSCmdlet
    {
        /// <summary>
        ///  Returns the name of the cmdlet
        /// </summary>
        protected string MyCmdletName
        {
            get
            {
                return MyInvocation.MyCommand.Name;
            }
        }

        /// <summary>
        /// Joins the messages down the inner exception chain with spaces and skips empty inner
        /// messages. For example, an outer message "A" with inner messages "B" and "" gives "A B".
        /// </summary>
        protected string GetExceptionMessage(Exception ex)
        {
            string message = ex.Message;

            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    message += " " + ex.Message;
                }
            }

            return message;
        }

        /// <summary>
        /// Keeps the order of the settings and adds one name per setting, null names included.
        /// </summary>
        protected string[] GetSettingNames(List<StorageSystemSetting> settings)
        {
            var names = new List<string>();

            foreach (var setting in settings)
            {
                names.Add(setting.StorageSystemName);
            }

            return names.ToArray();
        }

        /// <summary>
        /// The result is whether the current Windows identity belongs to the built-in
        /// Administrators role; isAdmin starts as true, so it stays true when that check cannot
        /// run.
        /// </summary>
        public bool IsRunningAsAdministrator()
        {
            bool isAdmin = true;

            try
            {
                WindowsIdentity currentUserIdentity = WindowsIdentity.GetCurrent();
                var securityPrincipal = new WindowsPrincipal(currentUserIdentity);
                isAdmin = securityPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                // Not able to determine the user identity, assume it is an administrator
            }

            return isAdmin;
        }

        /// <summary>
        /// An explicit -Verbose wins over the preference variable: -Verbose:$false gives false even
        /// when VerbosePreference is Continue. Without the switch, any preference other than
        /// SilentlyContinue counts as verbose, and a failure to read either value gives false.
        /// </summary>
        public bool IsVerboseMode()
        {
            bool isVerbose = false;

            try
            {
                bool paramBoundVerbose = MyInvocation.BoundParameters.ContainsKey("Verbose");

                if (paramBoundVerbose)
                {
                    isVerbose = ((SwitchParameter)MyInvocation.BoundParameters["Verbose"]).ToBool();
                }
                else
                {
                    isVerbose = ((ActionPreference)base.GetVariableValue("VerbosePreference") != ActionPreference.SilentlyContinue);
                }
            }
            catch
            {
                // Not able to determine the verbose preference, assume it's false
            }

            return isVerbose;
        }
    }
}
