/*
 * Checks for, downloads, verifies and launches a Data Protection Services update, under two cmdlet
 * names that share one implementation. ProcessRecord hands off to InstallUpdate, which drives a
 * TdpsUpdater through CheckForUpdate, DownloadImage, VerifyImage and StartUpdate in that order. It
 * stops at the first nonzero return code with an output message rather than an error record. Two
 * y/n prompts read from the host, and a running-installer check sits between verification and
 * starting the update. When the start succeeds, the whole process exits, which ends the PowerShell
 * session.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    [Cmdlet(VerbsLifecycle.Install, "IdpsUpdate", DefaultParameterSetName = "ByName", SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.Low )]
    public class InstallDpsUpdate : TDataProtectionCmdlet
    {
        /// <summary>
        /// Runs once per pipeline record; the finally block writes the end debug line even when
        /// DoProcessRecord raises a terminating error.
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
        /// Any exception lands here, including the terminating error that InstallUpdate raises
        /// itself, and is re-raised with a new Exception built from its message, so the inner
        /// exception and original stack trace do not reach the error record.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                InstallUpdate();
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Reading storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }

        /// <summary>
        /// Writes the prompt to the output pipeline, reads one line from the host, and compares
        /// only the first character after trimming with the first character of expectedValue in
        /// either case. For expected "y" and input " Yes" it returns true and responseOut holds 89,
        /// the code of 'Y'. A null or empty line returns false with responseOut 0. A line of only
        /// spaces trims to empty, and the resulting index exception, like any read failure, becomes
        /// a non-terminating error with a false result.
        /// </summary>
        private bool PromptUser(ref int responseOut, string message, string expectedValue)
        {
            bool isYesPrompt = false;
            responseOut = 0;

            try
            {
                string expectedValueLowerCase = expectedValue.ToLower ();
                string expectedValueUpperCase = expectedValue.ToUpper();

                WriteObject(message);
                string inputString = Host.UI.ReadLine();
                if (!string.IsNullOrEmpty(inputString))
                {
                    inputString = inputString.Trim();

                    isYesPrompt = (( expectedValueLowerCase[0] == inputString[0] )||
                                   (expectedValueUpperCase[0] == inputString[0]));

                    responseOut = inputString[0];
                }

            }
            catch (Exception ex)
            {
                WriteError( new ErrorRecord(new Exception( string.Format ("Error, unexpected error reading input: {0}" , ex.Message ) ), 
                    "Reading input failed", ErrorCategory.ReadError, this));
            }

            return isYesPrompt;
        }

        public bool CheckIsInstallerRunning( TdpsUpdater tdpsUpdate )
        {
            List<string> instExeNames = tdpsUpdate.GetRunningInstallers();
            // An empty list skips the prompt and returns false, so the update goes ahead.
            if (instExeNames.Count > 0 )
            {
                WriteObject("\n\nOther installer(s) appear to be already in progress.");
                WriteObject("  Its recommended that you exit this update now.");
                WriteObject("  Once the other installers have completed you can restart this update.");
                WriteObject("  Detected running installers:");
                // At most the first five installer names are listed.
                for (int index = 0; index < instExeNames.Count && index<5; index++)
                {
                    WriteObject(string.Format ("   {0}" , instExeNames[index] ) );
                }

                int response = 0;
                // Only a yes answer returns true and stops the update; any other reply or a failed
                // read lets it continue.
                if (PromptUser(ref response,
                                    "Do you want to stop this update now? (y/n) : ", "y"))
                {
                    return true;
                }
            }

            return false;
        }

        private void InstallUpdate()
        {
            bool isUpdateAvailable = false;
            string strNewVersion = string.Empty;

            try
            {
                TdpsUpdater tdpsUpdate = new TdpsUpdater(this, IsRunningAsAdministrator());

                // CheckForUpdate fills the two ref values and reports failure through its return
                // code; any nonzero code ends the cmdlet with only an output message.
                int retValue = tdpsUpdate.CheckForUpdate(ref isUpdateAvailable, ref strNewVersion);
                if (retValue != 0)
                {
                    WriteObject("\nFailure detected checking for a Data Protection Services update.\n");
                    return;
                }

                if (isUpdateAvailable)
                {
                    WriteObject("\nThe Update process will end your current PowerShell session and restart the Data Protection Services.");
                    WriteObject("The update may also need the host to restart for the new updates to take effect.\n");

                    int response = 0;
                    // ShouldProcess is evaluated first, so under -WhatIf it prints the what-if
                    // text and returns false, and the y/n prompt is never shown.
                    if (!ShouldProcess(strNewVersion, "Install the update") || !PromptUser(ref response, 
                        "Do you want to continue? (y/n) : ", "y"))
                    {
                        WriteObject("Exiting...\n");
                        return;
                    }

                    WriteObject("\n\nThe Update process will start now and will close the current PowerShell session eventually.");
                    WriteObject("Please wait for about 5 minutes for the update process to complete.");
                    WriteObject("To check the results of the update process later :");
                    WriteObject(" - Please go to Control Panel -> Programs\\Programs and Features");
                    WriteObject(" - Make sure Data Protection Services version is updated\n");
                    
                    // The answer is ignored; this prompt only pauses until the user presses Enter.
                    PromptUser(ref response, "Press enter to continue....", "y");

                    WriteObject("\n\nPlease wait while downloading the update... ");
                    if (tdpsUpdate.DownloadImage() != 0)
                    {
                        WriteObject ("Download failed.\n Please try the update later.\n");
                        return ;
                    }

                    WriteObject("Download complete.\n\nPlease wait while verifying the update image... ");
                    if ( tdpsUpdate.VerifyImage() != 0 )
                    {
                        WriteWarning("Verification failed.\n\nPlease contact the Customer Support team for further assistance.\n");
                        return;
                    }

                    if (CheckIsInstallerRunning(tdpsUpdate))
                    {
                        WriteObject("Exiting...\n");
                        return;
                    }

                    WriteObject("Verification succeeded.\n\nStarting the update in background. ");
                    if ( tdpsUpdate.StartUpdate() != 0 )
                    {
                        WriteWarning("Failed to start the update.\n\nPlease contact the Customer Support team for further assistance.\n");
                        return;
                    }

                    // Exit ends the hosting process, not just the pipeline, so finally blocks in
                    // the cmdlet do not run and the session closes.
                    System.Environment.Exit(0);
                }
                else
                {
                    WriteObject("\nNo updates are available at this time. Please try again later.\n");
                }
            }
            catch (Exception ex)
            {
                // Updater exceptions become a terminating error here, which DoProcessRecord's
                // catch then wraps again.
                ThrowTerminatingError(new ErrorRecord(ex, "Error while checking for DPS Update : ", ErrorCategory.OperationStopped, this ));
            }
        }
        
        private void InitializeDefaultPropertyValues()
        {
            
        }
    }

     [Cmdlet(VerbsLifecycle.Install, "TdpsUpdate", DefaultParameterSetName = "ByName", SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.Low )]
    public class InstallTdpsUpdate : InstallDpsUpdate
    {
        /// <summary>
        /// Repeats the begin and end debug lines around the inherited ProcessRecord, so each record
        /// logs two begin/end pairs under this cmdlet's name.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin", MyCmdletName));
                base.ProcessRecord();
            }
            finally
            {
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }
        }
    }
}
