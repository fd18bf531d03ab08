namespace Mivenor.Dp.Install
{
    partial class TdpProgressDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TdpProgressDialog));
            this.barConfigProgress = new System.Windows.Forms.ProgressBar();
            this.btnCancelProgress = new System.Windows.Forms.Button();
            this.labelProgress = new System.Windows.Forms.Label();
            this.workerConfigurationProgress = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // barConfigProgress
            // 
            this.barConfigProgress.BackColor = System.Drawing.SystemColors.Control;
            this.barConfigProgress.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.barConfigProgress.Location = new System.Drawing.Point(12, 37);
            this.barConfigProgress.Name = "barConfigProgress";
            this.barConfigProgress.Size = new System.Drawing.Size(268, 23);
            this.barConfigProgress.TabIndex = 0;
            // 
            // btnCancelProgress
            // 
            this.btnCancelProgress.Location = new System.Drawing.Point(205, 109);
            this.btnCancelProgress.Name = "btnCancelProgress";
            this.btnCancelProgress.Size = new System.Drawing.Size(75, 23);
            this.btnCancelProgress.TabIndex = 1;
            this.btnCancelProgress.Text = "Cancel";
            this.btnCancelProgress.UseVisualStyleBackColor = true;
            this.btnCancelProgress.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(13, 67);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(122, 13);
            this.labelProgress.TabIndex = 2;
            this.labelProgress.Text = " Starting configuration....";
            // 
            // workerConfigurationProgress
            // 
            this.workerConfigurationProgress.WorkerReportsProgress = true;
            this.workerConfigurationProgress.WorkerSupportsCancellation = true;
            this.workerConfigurationProgress.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workerConfigurationProgress_ProgressChanged);
            this.workerConfigurationProgress.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.workerConfigurationProgress_RunWorkerCompleted);
            // 
            // TdpProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 144);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.btnCancelProgress);
            this.Controls.Add(this.barConfigProgress);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TdpProgressDialog";
            this.Text = "ConfigurationProgress";
            this.Load += new System.EventHandler(this.Progress_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar barConfigProgress;
        private System.Windows.Forms.Button btnCancelProgress;
        private System.Windows.Forms.Label labelProgress;
        public System.ComponentModel.BackgroundWorker workerConfigurationProgress;
    }
}
