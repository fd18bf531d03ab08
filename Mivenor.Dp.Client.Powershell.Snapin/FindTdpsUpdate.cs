/*
 * Implements Find-TdpsUpdate, which asks a TdpsUpdater whether a newer Data Protection Services
 * version exists and writes the outcome as plain text to the pipeline. ProcessRecord calls
 * DoProcessRecord, which calls CheckForTdpsUpdate. The cmdlet declares no parameters of its own.
 */
namespace Mivenor.Dp.Client.Powershell.Snapin
{
    #region usings

    using System;
    using System.Management.Automation;
    using DraleLin;

    #endregion

    /// <summary>
    /// Discovers and reports info about TDPS versions available for update
    /// </summary>
    [Cmdlet(VerbsCommon.Find, "TdpsUpdate", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class FindTdpsUpdate : TDataProtectionCmdlet
    {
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
                this.CheckForTdpsUpdate();
            }
            catch (Exception ex)
            {
                
                // This also catches the terminating error raised inside CheckForTdpsUpdate, so the
                // caller sees this error id and only the message text.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Reading storage system settings failed", ErrorCategory.InvalidResult, this));
            }
        }

        private void CheckForTdpsUpdate()
        {
            try
            {
                var result = false;
                string version = string.Empty;

                // The updater gets this cmdlet and the elevation check from the base class.
                // CheckForUpdate fills result and version through ref and returns a transaction
                // id; a non-zero id is reported as a failure.
                var updater = new TdpsUpdater(this, IsRunningAsAdministrator());
                var transactionId = updater.CheckForUpdate(ref result, ref version);

                if (transactionId != 0)
                {
                    // The failure is written as an output string, not an error record, so the
                    // command still completes normally.
                    WriteObject("\nFailure detected checking for a Mivenor Data Protection Services update.");
                }
                else
                {
                    // The version is shown only when result reports an update; the strings start
                    // with a line break so each message stands apart in the console.
                    if ( result == true )
                    {
                        WriteObject("\nA new update for the Mivenor Data Protection Services is available.");
                        WriteObject(String.Format("Update version : {0}\n", version));
                    }
                    else
                    {
                        WriteObject("\nNo updates are available at this time. Please try again later");
                    }
                }
                
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(ex, "Error while checking for TDPS Update : ", ErrorCategory.OperationStopped, this));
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
