/*
 * Runs caller-supplied work on a BackgroundWorker and shows its progress in a small dialog.
 * Callers attach DoWork handlers, and loading the form starts the worker. Each progress report
 * updates the bar, the label and a drawn percentage, and enables Cancel. Cancel marks the shared
 * ITdpsProgress object as canceled and waits on ProgressDone. Completion picks the DialogResult
 * from the worker's outcome, then closes the form. Display errors are recorded through
 * Progress.SetLastStatus instead of being thrown.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DraleLin;

namespace Mivenor.Dp.Install
{
    public partial class TdpProgressDialog : Form
    {
        /// <summary>
        /// Starts unsignaled and is never reset, so it marks the end of a single run; both the last
        /// DoWork handler and the completion handler set it.
        /// </summary>
        public ManualResetEvent      ProgressDone   = new ManualResetEvent(false);
        public ITdpsProgress         Progress;

        public TdpProgressDialog(ITdpsProgress progressIn)
        {
            InitializeComponent();

            Progress                   = progressIn;
            this.Text                  = Progress.GetState();
            // Cancel stays disabled until the first accepted progress report enables it.
            btnCancelProgress.Enabled  = false;
        }

        /// <summary>
        /// Handlers must be added before Load starts the worker; they run on the worker's thread in
        /// the order they were added.
        /// </summary>
        public void AddDoWorkEventHandler(DoWorkEventHandler workIn)
        {
            workerConfigurationProgress.DoWork += workIn;
        }


        /// <summary>
        /// Called on the UI thread by the Cancel button before CancelAsync, so Progress is already
        /// marked canceled when the work sees the cancel request.
        /// </summary>
        public virtual void HandleCancelEvent()
        {
            Progress.SetCanceled();
            this.DialogResult = DialogResult.Cancel;
            Progress.SetLastStatus(new Exception("Operation was canceled"));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            labelProgress.Text              = "Cancel pending";
            btnCancelProgress.Enabled       = false;
            HandleCancelEvent();
            // This only sets CancellationPending; the DoWork handlers must check it and stop on
            // their own.
            workerConfigurationProgress.CancelAsync();
            WaitHandle[] waitEvents  = new WaitHandle[1];
            waitEvents[0]            = ProgressDone;
            // Blocks the UI thread until the work has stopped, at most 10000 ms; the return value
            // is ignored, so the handler returns after the timeout whether or not it has.
            WaitHandle.WaitAll(waitEvents, 10000);
        }

        private void Progress_Load(object sender, EventArgs e)
        {
            // DoWork handlers must be added before the form loads. The last handler signals the
            // end of the work from the worker's thread, since a cancel waits on the UI thread.
            workerConfigurationProgress.DoWork += delegate { ProgressDone.Set(); };
            workerConfigurationProgress.RunWorkerAsync();
            }

        private void ShowPercentage()
        {
            // Example: with Minimum 0, Maximum 100 and Value 37, (37 - 0) / (100 - 0) * 100 gives
            // 37, which is drawn as "37%" at the centre of the bar; the cast to int truncates any
            // fraction.
            int percentage = (int)(((double)(barConfigProgress.Value - barConfigProgress.Minimum)
                        / (double)(barConfigProgress.Maximum - barConfigProgress.Minimum)) * 100);

            string text     = percentage.ToString() + "%";
            using (Graphics gr = barConfigProgress.CreateGraphics())
            {
                int x       = (int)(barConfigProgress.Width / 2);
                gr.DrawString(text,
                             SystemFonts.CaptionFont,
                             Brushes.Black,
                             new PointF(x - (gr.MeasureString(text,
                                  SystemFonts.DefaultFont).Width / 2.0F),
                             barConfigProgress.Height / 2 - (gr.MeasureString(text,
                                  SystemFonts.DefaultFont).Height / 2.0F)));
            }
        }

        private void workerConfigurationProgress_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                BackgroundWorker worker;
                worker = sender as BackgroundWorker;
                // Reports that arrive after a cancel request, or after Progress was marked
                // canceled, are dropped so they do not overwrite the "Cancel pending" label.
                if (worker.CancellationPending)
                {
                    return;
                }
                if (Progress.IsCanceled())
                {
                    return;
                }
                btnCancelProgress.Enabled = true;
                // No range is set on the bar, so it keeps the default of 0 to 100; a value outside
                // that range throws, and the catch below records it.
                barConfigProgress.Value   = e.ProgressPercentage;
                labelProgress.Text        = e.UserState as string;
               ShowPercentage();
            }
            catch (Exception ex)
            {
                Progress.SetLastStatus(new Exception("Error during progress status display. Error:" +
                                                                     ex.Message, ex));
            }
        }

        private void workerConfigurationProgress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null && !string.IsNullOrEmpty(e.Error.Message))
                {
                    MessageBox.Show(this, e.Error.Message);
                    this.DialogResult = DialogResult.Abort;
                }
                else if (e.Cancelled)
                {
                    labelProgress.Text  = "Canceled";
                    this.DialogResult   = DialogResult.Cancel;
                }
                else
            {
                    labelProgress.Text  = "Finished";
                    this.DialogResult   = DialogResult.OK;
                }
                btnCancelProgress.Enabled = false;
            }
            catch (Exception ex)
            {
                Progress.SetLastStatus(new Exception("Error during progress completion. Error:" +
                                                                     ex.Message, ex));
            }
            finally
            {
                // Signals and closes whichever branch ran, even when updating the form threw.
                ProgressDone.Set();
                Close();
            }
        }
    }
}
