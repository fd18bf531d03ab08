/*
 * Registers a PowerShell cmdlet, also exposed under a second name through a subclass, that asks a
 * TdpsUpdater whether a newer Data Protection Services version exists. The result is reported as
 * text messages written to the pipeline. ProcessRecord calls DoProcessRecord, which calls
 * CheckForTdpsUpdate. Exceptions are turned into terminating errors at each level, and the record
 * always ends with its debug line.
 */
using System;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    /// <summary>
    /// Checks whether an update for the Data Protection Services is available.
    /// </summary>
    [Cmdlet(VerbsCommon.Find, "IdpsUpdate", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class FindDpsUpdate : TDataProtectionCmdlet
    {
        /// <summary>
        /// Runs the update check for each record and then the base processing; the finally block
        /// writes the end debug line even after a terminating error.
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
        /// DoProcessRecord
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                CheckForTdpsUpdate();
            }
            catch (Exception e)
            {
                // Any exception escaping the check is rewrapped as a terminating error that
                // carries only its message.
                this.ThrowTerminatingError(new ErrorRecord(
                                new Exception(e.Message),
                                "Reading storage system settings failed",
                                ErrorCategory.InvalidResult,
                                this));
            }
        }

       

        /// <summary>
        /// Passes the cmdlet and whether the session runs as administrator to the updater.
        /// CheckForUpdate returns an integer status and fills the availability flag and the version
        /// through ref. A nonzero status produces only a generic failure message, and the flag is
        /// ignored. On zero, the version is printed only when an update is available. All results
        /// are plain strings, not error records.
        /// </summary>
        private void CheckForTdpsUpdate()
        {
            bool updateAvail = false;
            string updateVer = string.Empty;

            try
            {
                TdpsUpdater updater = new TdpsUpdater(this, IsRunningAsAdministrator());
                int updateErr = updater.CheckForUpdate(ref updateAvail, ref updateVer);

                if (updateErr != 0)
                {
                    WriteObject("\nFailure detected checking for a Data Protection Services update.");
                }
                else
                {
                    if (updateAvail)
                    {
                        WriteObject("\nA new update for the Data Protection Services is available.");
                        WriteObject(string.Format("Update version : {0}\n", updateVer));
                    }
                    else
                    {
                        WriteObject("\nNo updates are available at this time. Please try again later");
                    }
                }
            }
            catch (Exception e)
            {
                ThrowTerminatingError(
                    new ErrorRecord(e, "Error while checking for DPS Update : ", ErrorCategory.OperationStopped, this));

            }


        }
        /// <summary>
        /// InitializeDefaultPropertyValues - After each process record, set all public properties to default values.       
        /// </summary>
        private void InitializeDefaultPropertyValues()
        {
        }
    }

    /// <summary>
    /// Check for updates on Mivenor Data Protection Server
    /// </summary>
    [Cmdlet(VerbsCommon.Find, "TdpsUpdate", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class FindTdpsUpdateTdps : FindDpsUpdate
    {
        /// <summary>
        /// Adds its own debug lines around the base ProcessRecord, so each record logs both the
        /// subclass pair and the base pair.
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
