/*
 * Implements Get-TdpsVersion. It asks a TdpsUpdater, built with this cmdlet and the elevation
 * check, for the installed service version and writes it as one text line.
 */
namespace Mivenor.Dp.Client.Powershell.Snapin
{
    #region usings

    using System;
    using System.Management.Automation;
    using DraleLin;

    #endregion

    /// <summary>
    /// Gets the current TDPS version of the host
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "TdpsVersion", DefaultParameterSetName = "ByName", SupportsShouldProcess = false, ConfirmImpact = ConfirmImpact.None)]
    public class GetTdpsVersion : TDataProtectionCmdlet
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
                WriteDebug(string.Format("{0} - Process record end", MyCmdletName));
            }
        }
        
        private void DoProcessRecord()
        {
            try
            {
                var updater = new TdpsUpdater(this, IsRunningAsAdministrator());
                var version = updater.GetCurrentTDPSVersion();
                WriteObject(String.Format("\nCurrent Mivenor Data Protection Service version : {0}\n", version));
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the inner exception chain and the stack trace are
                // dropped from the terminating error.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Failed to read TDPS Version", ErrorCategory.OpenError, this));
            }
        }
    }
}
