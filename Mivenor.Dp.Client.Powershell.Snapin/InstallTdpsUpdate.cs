/*
 * Implements the Install-TdpsUpdate cmdlet, which drives a TdpsUpdater through a fixed interactive
 * sequence: check, confirm, download, verify, check for other running installers, start, then end
 * the process. Prompts write their text as pipeline output and read the reply from the host UI.
 * Each updater step reports failure by a nonzero return. That prints a message and returns without
 * an error record, so only exceptions become terminating errors.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using DraleLin;

namespace Mivenor.Dp.Client.Powershell.Snapin
{
    /// <summary>
    /// Install-TdpsUpdate checks for a service update, asks for confirmation, downloads and
    /// verifies the image, and starts it in the background. Under -WhatIf it stops after the
    /// check.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Install, "TdpsUpdate",
        DefaultParameterSetName = "ByName",
        SupportsShouldProcess = true,
        ConfirmImpact = ConfirmImpact.Low)]
    public class InstallTdpsUpdate : TDataProtectionCmdlet
    {
        /// <summary>
        /// Brackets the work with debug markers and calls InitializeDefaultPropertyValues in
        /// finally, which here resets nothing.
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
        /// Exceptions escaping InstallUpdate end the pipeline with only their message kept.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                InstallUpdate();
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

        /// <summary>
        /// Returns true when the trimmed reply's first character equals the first character of
        /// expectedValue in either case. It stores that character's code in responseOut, or 0 for a
        /// null or empty reply. Example: with expectedValue "y", the reply " Yes " trims to "Yes".
        /// 'Y' matches the upper-case form, so the result is true and responseOut is 89. Only the
        /// first character counts, so "yellow" also confirms.
        /// </summary>
        bool PromptUser(ref int responseOut, string message, string expectedValue)
        {
            bool retVal = false;
            responseOut = 0;

            // Prompt for input
            try
            {
                string expectValueLower = expectedValue.ToLower();
                string expectValueUpper = expectedValue.ToUpper();

                WriteObject(message);
                string response = Host.UI.ReadLine();

                // A reply of only spaces passes this test but trims to empty. Reading response[0]
                // then throws, and the catch reports a read error and returns false.
                if (!string.IsNullOrEmpty(response))
                {
                    response = response.Trim();
                    retVal = (expectValueLower[0] == response[0] || expectValueUpper[0] == response[0]);
                    responseOut = (int)response[0];
                }
            }
            catch (Exception e)
            {
                WriteError(new ErrorRecord(
                                    new Exception(string.Format("Error, unexpected error reading input: {0}", e.Message)),
                                    "Reading input failed",
                                    ErrorCategory.ReadError,
                                    this));
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only when at least one running installer is reported and the user answers
        /// y. With none found it returns false without prompting. At most the first five names are
        /// listed.
        /// </summary>
        public bool CheckIsInstallerRunning(TdpsUpdater tdpsUpdate)
        {
            List<string> runningInstallerList = tdpsUpdate.GetRunningInstallers();
            if (runningInstallerList.Count > 0)
            {
                WriteObject("\n\nOther installer(s) appear to be already in progress.");
                WriteObject("  Its recommended that you exit this update now.");
                WriteObject("  Once the other installers have completed you can restart this update.");
                WriteObject("  Detected running installers:");
                for (int i = 0; i < runningInstallerList.Count && i < 5; i++)
                {
                    WriteObject(string.Format("   {0}", runningInstallerList[i]));
                }
                int response = 0;
                if (PromptUser(ref response, "Do you want to stop this update now? (y/n) : ", "y"))
                {
                    return true; // stop
                }
            }
            return false;
        }

        /// <summary>
        /// Nothing is downloaded until both confirmations pass, and the image is verified before
        /// the running-installer check. StartUpdate runs last. On success the method never returns,
        /// because the process exits.
        /// </summary>
        void InstallUpdate()
        {
            bool newUpdate = false;
            string retStr = string.Empty;

            try
            {
                TdpsUpdater tdpsUpdate = new TdpsUpdater(this, IsRunningAsAdministrator());

                // CheckForUpdate sets newUpdate and retStr. retStr later becomes the ShouldProcess
                // target named under -WhatIf and -Confirm.
                if (tdpsUpdate.CheckForUpdate(ref newUpdate, ref retStr) != 0)
                {
                    WriteObject("\nFailure detected checking for a Mivenor Data Protection Services update.\n");
                    return;
                }

                if (newUpdate)
                {
                    WriteObject("\nThe Update process will end your current PowerShell session and restart the Mivenor Data Protection Services.");
                    WriteObject("The update may also need the host to restart for the new updates to take effect.\n");

                    int response = 0;
                    // A -WhatIf run, or any reply not starting with y or Y, including an empty
                    // one, cancels before anything is downloaded.
                    if (!ShouldProcess(retStr, "Install the update") || !PromptUser(ref response, "Do you want to continue? (y/n) : ", "y"))
                    {
                        WriteObject("Exiting...\n");
                        return;     // stop
                    }

                    WriteObject("\n\nThe Update process will start now and will close the current PowerShell session eventually.");
                    WriteObject("Please wait for about 5 minutes for the update process to complete.");
                    WriteObject("To check the results of the update process later :");
                    WriteObject(" - Please go to Control Panel -> Programs\\Programs and Features");
                    WriteObject(" - Make sure Mivenor Data Protection Services version is updated\n");

                    // Only a pause: the result is ignored, so any reply, including an empty one,
                    // continues.
                    PromptUser(ref response, "Press enter to continue....", "y");

                    WriteObject("\n\nPlease wait while downloading the update... ");
                    if (tdpsUpdate.DownloadImage() != 0)
                    {
                        WriteObject("Download failed.\n Please try the update later.\n");
                        return;
                    }

                    WriteObject("Download complete.\n\nPlease wait while verifying the update image... ");
                    if (tdpsUpdate.VerifyImage() != 0)
                    {
                        WriteWarning("Verification failed.\n\nPlease contact the Mivenor Support team for further assistance.\n");
                        return;
                    }

                    // Check if any other msi are in progress on the host.
                    if (CheckIsInstallerRunning(tdpsUpdate))
                    {
                        WriteObject("Exiting...\n");
                        return;
                    }

                    WriteObject("Verification succeeded.\n\nStarting the update in background. ");
                    if (tdpsUpdate.StartUpdate() != 0)
                    {
                        WriteWarning("Failed to start the update.\n\nPlease contact the Mivenor Support team for further assistance.\n");
                        return;
                    }

                    // Reached only when StartUpdate returns 0. It ends the whole PowerShell host
                    // process with code 0, as the earlier messages warned, so later pipeline
                    // stages never run.
                    Environment.Exit(0);
                }
                else
                {
                    WriteObject("\nNo updates are available at this time. Please try again later.\n");
                }
            }
            catch (Exception e)
            {
                // Exceptions from the updater calls become a terminating error that keeps the
                // original exception, unlike the message-only wrapper in DoProcessRecord.
                ThrowTerminatingError(new ErrorRecord(
                                    e,
                                    "Error while checking for TDPS Update : ",
                                    ErrorCategory.OperationStopped,
                                    this));
            }
        }

        /// <summary>
        /// Empty because the cmdlet declares no parameters to reset between records.
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
        }
    }
}
