namespace Mivenor.Dp.Install
{
    using System.ComponentModel;
    using System;
    using System.Threading;
    using DraleLin;

    /// <summary>
    /// Runs the host configuration upgrade on the base dialog's background worker and records the
    /// outcome as the progress object's last status.
    /// </summary>
    public class UpgradeHostConfigurationProgressDialog : TdpProgressDialog
    {
        HostConfiguration HostConfig;

        public UpgradeHostConfigurationProgressDialog(HostConfiguration hostConfig,
                                                                ITdpsProgress progressIn)
            : base(progressIn)
        {
            this.HostConfig = hostConfig;
            this.AddDoWorkEventHandler(
                                new DoWorkEventHandler(this.DoWorkUpgradeHostConfiguration));
        }

        public void DoWorkUpgradeHostConfiguration(object sender, DoWorkEventArgs e)
        {    // do not call ShowDialog(), because this event may already be running on its own thread.
            try
            {
                BackgroundWorker bw = sender as BackgroundWorker;
                // Requires the progress passed to the constructor to be a
                // HostConfigurationUpgradeProgress; otherwise the cast throws and the catch below
                // reports it.
                HostConfigurationUpgradeProgress progress =
                    (HostConfigurationUpgradeProgress)(this.Progress);

                this.HostConfig.UpgradeConfiguration(progress);

                int i = 0;
                // Polls until all work is done, the user cancels, or at most 100 passes, each
                // adding a 500 ms sleep. Reaching the cap is treated as a timeout below.
                while (!this.Progress.WaitForAllDone(800, false))
                {
                    i++;
                    bw.ReportProgress(i, this.Progress.GetState());
                    // sometimes the background progress is still doing work even
                    // though it reports done. sleep until the background is really done.
                    Thread.Sleep(500);
                    if (i >= 100)
                    {
                        break;
                    }
                    if (bw.CancellationPending)
                    {
                        e.Cancel = true;
                        this.HandleCancelEvent();
                        break;
                    }
                } // while

                // Zero errors reports success only when the work finished without a cancel or
                // reaching the pass cap.
                if (this.Progress.GetErrors() == 0 && !e.Cancel && i < 100)
                {
                    this.Progress.SetLastStatus(new Exception("Successfully upgraded the Data Protection Services connection configuration."));
                }
                else if (e.Cancel)
                {
                    this.Progress.SetLastStatus(new Exception("Upgrade was canceled."));
                }
                else if (i >= 100)
                {
                    this.Progress.SetLastStatus(new Exception("Failed to upgrade connection configuration within the time expected. Please try again later"));
                }
                else
                {
                    this.Progress.SetLastStatus(
                        new
                        Exception(String.Format("Failed to upgrade some of the storage system connections ({0}). Some systems could not be contacted. Please try again later.",
                                          progress.GetErrors(true).Count)));
                }
            }   // try
            catch (Exception ex)
            {
                // The error is recorded as the last status, with the original kept as the inner
                // exception, and is not rethrown.
                this.Progress.SetLastStatus(
                                 new Exception("Error during storage system upgrade. Error:" + ex.Message,
                                               ex));
            }
        }
    }
}
