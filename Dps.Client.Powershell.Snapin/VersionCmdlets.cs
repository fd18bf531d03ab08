/*
 * Prints the installed Data Protection Services version, obtained from a TdpsUpdater, as one
 * formatted line, under two cmdlet names that share this code.
 */
using System;
using System.Security;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin 
{
    [Cmdlet(VerbsCommon.Get, "IdpsVersion", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class GetDpsVersion : TDataProtectionCmdlet
    {
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin",MyCmdletName));

                DoProcessRecord();               
                    
                base.ProcessRecord();
            }
            finally
            {
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }

        }

        /// <summary>
        /// Any failure, including building the updater, becomes a terminating error built from the
        /// exception message alone, which drops inner exceptions.
        /// </summary>
        private void DoProcessRecord()
        {
            try
            {
                // The updater is created the same way as for installing an update, with the
                // current administrator check passed in.
                TdpsUpdater updater = new TdpsUpdater( this , IsRunningAsAdministrator() );
                
                string tdpsVersion = updater.GetCurrentTDPSVersion();
                // Writes a formatted string rather than a version object, so the pipeline output
                // is text with a leading and a trailing newline.
                WriteObject( string.Format("\nCurrent Data Protection Services version : {0}\n", tdpsVersion ) );
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Failed to read DPS Version", ErrorCategory.OpenError, this));
            }
        }
    }

    [Cmdlet(VerbsCommon.Get, "TdpsVersion", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class GetVersionTdps : GetDpsVersion
    {
        /// <summary>
        /// Only adds an outer pair of debug lines around the inherited version lookup.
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
