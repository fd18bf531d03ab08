/*
 * A Windows Forms dialog that takes a ticket, a company name, a problem description and a set of
 * checked capture items, then runs a log collection with them. On load it fills the checklist from
 * the configured captures and restores the last ticket and company name. The collect button builds
 * a fresh context from the inputs, validates it, appends fixed follow-up steps and hands it to the
 * collection operation. That context replaces the stored one only if the collection call returns
 * without throwing. Progress text can be appended from any thread, because the append is
 * marshalled onto the text box's thread.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Drawing;
using System.Windows.Forms;
using Mivenor.Dp.Install;
using DraleLin.Properties;

namespace DraleLin
{
  public class CollectLogsForm : Form
  {
    IContainer components = null;
    private CheckedListBox checkedListBoxCaptureStates;
    private Button btnCancel;
    private Label label1;
    private TextBox textBoxSupportTicket;
    private Label label2;
    private Label label3;
    private Label label4;
    private TextBox textBoxCompanyName;
    private TextBox textBoxErrorDescription;
    private Button btnCollect;
    public ProgressBar progressBarCollectLog;
    private Label label6;
    private CheckBox checkBoxUpload;
    private Label label5;
    public TextBox textBoxProgressCollectLogs;
    /// <summary>
    /// Holds the constructor's values until a collection succeeds and replaces it; the Load handler
    /// reads only the company name and ticket from it.
    /// </summary>
    public SupportOpContext opContextLast = new SupportOpContext();

    public CollectLogsForm(string lastSupportTicket, string lastCompanyName, string lastContactEmail)
    {
      opContextLast.supportTicket = lastSupportTicket;
      opContextLast.companyName = lastCompanyName;
      opContextLast.contactEmail = lastContactEmail;

      this.Icon = Resources.fenbefen_spiral;
      InitializeComponent();
    }

    /// <summary>
    /// Returns true only when every step passes. An invalid ticket returns false with no message
    /// here, and any exception shows a message box and also returns false.
    /// </summary>
    bool ReadDialogSettings(ref SupportOpContext opContext)
    {
      bool retVal = false;
      try
      {
        SupportConfig.GetSupportDirectory(ref opContext.supportPaths);

        Form parentForm = this;
        CollectLogsForm thisForm = this;
        // Both references point at this same form, so progress output lands in this dialog's
        // progress bar and text box.
        opContext.progress = new SupportProgressCollectLogs(ref thisForm, ref parentForm);

        opContext.supportTicket = textBoxSupportTicket.Text;
        opContext.companyName = textBoxCompanyName.Text;
        opContext.problemDescription = textBoxErrorDescription.Text;

        // Runs after the three text fields are copied in, so it checks what the user typed now.
        if (!SupportConfig.IsValidCustomerTicket(ref opContext))
        {
          return false;
        }

        // Transform the CheckedListBox values into a set of CaptureState values
        opContext.requestedCollections.Clear();
        foreach (var checkedItem in checkedListBoxCaptureStates.CheckedItems)
        {
          ICaptureState stateCapture = (ICaptureState)checkedItem;
          opContext.requestedCollections.Add(stateCapture);
        }

        // This check must come before the fixed steps below are added, since after that the count
        // can never be zero.
        if (opContext.requestedCollections.Count <= 0)
        {
          throw new Exception("Empty list of data types to collect. You must check mark at least one type of data to collect.");
        }

        // Steps run after the checked items in this order: ticket, compressed logs, cleanup,
        // optional upload, complete. For example, two checked items with upload ticked give seven
        // entries.
        opContext.requestedCollections.Add(new CaptureTicketState());
        opContext.requestedCollections.Add(new CaptureCompressedLogs());
        opContext.requestedCollections.Add(new CaptureLogCleanup());

        opContext.uploadLogs = false;
        if (this.checkBoxUpload.Checked)
        {
          opContext.uploadLogs = true;
          opContext.requestedCollections.Add(new CaptureUploadedLogs());
        }
        opContext.requestedCollections.Add(new CaptureCompleteState());

        // Reset the progressbar variables with every occurrence.
        opContext.progress.ResetProgressBar();

        // The buttons stay disabled until btnCollect_Click re-enables them after the collection
        // call returns or throws.
        btnCancel.Enabled = false;
        btnCollect.Enabled = false;
        retVal = true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, string.Format("Unexpected error reading user input."
                                            + " Please re-enter the settings."
                                            + "\n\nError: {0}", ex.Message));
      }
      return retVal;
    }

    private void btnCollect_Click(object sender, EventArgs e)
    {
      SupportOpContext opContext = new SupportOpContext();
      try
      {
        // read all of the GUI settings where the user entered the Ticket number
        if (!ReadDialogSettings(ref opContext))
        {
          return;
        }

        // Perform the collection of logs; for possible upload in the background with SupportOp.
        SupportOperationGui supportOperation = new SupportOperationGui();
        supportOperation.CollectLogsToUpload(ref opContext);
        // The stored context is replaced only on success, so a failed run keeps the previous
        // values.
        opContextLast = opContext;
      }
      catch (Exception ex)
      {
        string heading = "Unexpected error collecting Host and Data Protection logs. ";
        opContext.progress.ShowProgressMessage(heading + ex.Message);
        opContext.progress.PromptErrorMessageBox(heading, ex.Message); // progress bar popup
      }

      // This also runs after a failure. An early return from ReadDialogSettings skips it, but the
      // buttons were never disabled in that case.
      btnCancel.Enabled = true;
      btnCollect.Enabled = true;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      Close();
      return;
    }

    private void CollectLogsForm_Load(object sender, EventArgs e)
    {
      // Add CaptureStates: such as vmstat, routing table, capture session view, etc
      List<ICaptureState> fullCollectionStates = new List<ICaptureState>();
      SupportConfig.GetStateCaptures(ref fullCollectionStates);
      foreach (ICaptureState stateCapture in fullCollectionStates)
      {
        // Every item is added checked, so all captures are requested unless the user unticks some.
        checkedListBoxCaptureStates.Items.Add(stateCapture, true);
      }

      // Fill user input text boxes from program last configuration.
      if (!string.IsNullOrEmpty(opContextLast.companyName))
      {
        textBoxCompanyName.Text = opContextLast.companyName;
      }
      if (!string.IsNullOrEmpty(opContextLast.supportTicket))
      {
        textBoxSupportTicket.Text = opContextLast.supportTicket;
      }

      // Default to have the user include uploading the logs.
      checkBoxUpload.Checked = true;
      return;
    }

    /// <summary>
    /// Utility routine to check append a newline at the end of the passed string.
    /// Then append the string to the textbox.
    /// </summary>
    bool AddTextboxLine(string line)
    {
      // The newline is added only when missing, so each call produces exactly one line.
      if (!line.EndsWith(Environment.NewLine))
      {
        line += Environment.NewLine;
      }
      this.textBoxProgressCollectLogs.AppendText(line);
      return true;
    }

    /// <summary>
    /// Append the text with mulithreading checking
    /// </summary>
    public bool ShowProgressMessageCollectLogs(string line)
    {
      // This TextBox method uses multithreading, so check for the need to invoke it.
      if (this.textBoxProgressCollectLogs.InvokeRequired)
      {
        // Off the UI thread, the method re-invokes itself through Invoke, which waits for the
        // append. The second pass sees no invoke needed and appends directly.
        AppendTextBoxCallback appendTextBoxCallback = new AppendTextBoxCallback(ShowProgressMessageCollectLogs);
        this.textBoxProgressCollectLogs.Invoke(appendTextBoxCallback, line);
        return true;
      }

      AddTextboxLine(line);
      return true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The progress bar runs from 0 to 200 and the progress text box is read-only. The button
    /// labelled Close is wired to btnCancel_Click.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(CollectLogsForm));
      this.checkedListBoxCaptureStates = new CheckedListBox();
      this.btnCancel = new Button();
      this.label1 = new Label();
      this.textBoxSupportTicket = new TextBox();
      this.textBoxProgressCollectLogs = new TextBox();
      this.label2 = new Label();
      this.label3 = new Label();
      this.label4 = new Label();
      this.textBoxCompanyName = new TextBox();
      this.textBoxErrorDescription = new TextBox();
      this.btnCollect = new Button();
      this.progressBarCollectLog = new ProgressBar();
      this.label6 = new Label();
      this.checkBoxUpload = new CheckBox();
      this.label5 = new Label();
      this.SuspendLayout();
      //
      // checkedListBoxCaptureStates
      //
      this.checkedListBoxCaptureStates.FormattingEnabled = true;
      this.checkedListBoxCaptureStates.Location = new Point(329, 35);
      this.checkedListBoxCaptureStates.Name = "checkedListBoxCaptureStates";
      this.checkedListBoxCaptureStates.Size = new Size(257, 169);
      this.checkedListBoxCaptureStates.TabIndex = 20;
      //
      // btnCancel
      //
      this.btnCancel.Location = new Point(511, 396);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 101;
      this.btnCancel.Text = "Close";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
      //
      // label1
      //
      this.label1.AutoSize = true;
      this.label1.Location = new Point(9, 20);
      this.label1.Name = "label1";
      this.label1.Size = new Size(286, 26);
      this.label1.TabIndex = 2;
      this.label1.Text = "This will gather the selected data for the support ticket and \r\nupload the compressed data:";
      //
      // textBoxSupportTicket
      //
      this.textBoxSupportTicket.Location = new Point(12, 77);
      this.textBoxSupportTicket.Name = "textBoxSupportTicket";
      this.textBoxSupportTicket.Size = new Size(191, 20);
      this.textBoxSupportTicket.TabIndex = 3;
      //
      // textBoxProgressCollectLogs
      //
      this.textBoxProgressCollectLogs.CausesValidation = false;
      this.textBoxProgressCollectLogs.Location = new Point(12, 248);
      this.textBoxProgressCollectLogs.Multiline = true;
      this.textBoxProgressCollectLogs.Name = "textBoxProgressCollectLogs";
      this.textBoxProgressCollectLogs.ReadOnly = true;
      this.textBoxProgressCollectLogs.ScrollBars = ScrollBars.Vertical;
      this.textBoxProgressCollectLogs.Size = new Size(573, 142);
      this.textBoxProgressCollectLogs.TabIndex = 4;
      this.textBoxProgressCollectLogs.TabStop = false;
      //
      // label2
      //
      this.label2.AutoSize = true;
      this.label2.Location = new Point(9, 61);
      this.label2.Name = "label2";
      this.label2.Size = new Size(200, 13);
      this.label2.TabIndex = 5;
      this.label2.Text = "Enter support ticket number (e.g. 67736):";
      //
      // label3
      //
      this.label3.AutoSize = true;
      this.label3.Location = new Point(9, 100);
      this.label3.Name = "label3";
      this.label3.Size = new Size(212, 13);
      this.label3.TabIndex = 6;
      this.label3.Text = "Enter the Company Name (e.g. ACME CO.):";
      //
      // label4
      //
      this.label4.AutoSize = true;
      this.label4.Location = new Point(9, 139);
      this.label4.Name = "label4";
      this.label4.Size = new Size(303, 13);
      this.label4.TabIndex = 7;
      this.label4.Text = "Enter a short description of the error (e.g. 'snapshot error XYZ'):";
      //
      // textBoxCompanyName
      //
      this.textBoxCompanyName.Location = new Point(11, 116);
      this.textBoxCompanyName.Name = "textBoxCompanyName";
      this.textBoxCompanyName.Size = new Size(311, 20);
      this.textBoxCompanyName.TabIndex = 8;
      //
      // textBoxErrorDescription
      //
      this.textBoxErrorDescription.Location = new Point(12, 155);
      this.textBoxErrorDescription.Name = "textBoxErrorDescription";
      this.textBoxErrorDescription.Size = new Size(311, 20);
      this.textBoxErrorDescription.TabIndex = 9;
      //
      // btnCollect
      //
      this.btnCollect.Location = new Point(414, 396);
      this.btnCollect.Name = "btnCollect";
      this.btnCollect.Size = new Size(75, 23);
      this.btnCollect.TabIndex = 100;
      this.btnCollect.Text = "Collect Data";
      this.btnCollect.UseVisualStyleBackColor = true;
      this.btnCollect.Click += new EventHandler(this.btnCollect_Click);
      //
      // progressBarCollectLog
      //
      this.progressBarCollectLog.Location = new Point(11, 225);
      this.progressBarCollectLog.Maximum = 200;
      this.progressBarCollectLog.Name = "progressBarCollectLog";
      this.progressBarCollectLog.Size = new Size(574, 19);
      this.progressBarCollectLog.Style = ProgressBarStyle.Continuous;
      this.progressBarCollectLog.TabIndex = 12;
      //
      // label6
      //
      this.label6.AutoSize = true;
      this.label6.Location = new Point(9, 209);
      this.label6.Name = "label6";
      this.label6.Size = new Size(107, 13);
      this.label6.TabIndex = 15;
      this.label6.Text = "Collect logs progress:";
      //
      // checkBoxUpload
      //
      this.checkBoxUpload.AutoSize = true;
      this.checkBoxUpload.Location = new Point(12, 181);
      this.checkBoxUpload.Name = "checkBoxUpload";
      this.checkBoxUpload.Size = new Size(173, 17);
      this.checkBoxUpload.TabIndex = 16;
      this.checkBoxUpload.Text = "Upload collected data and logs";
      this.checkBoxUpload.UseVisualStyleBackColor = true;
      //
      // label5
      //
      this.label5.AutoSize = true;
      this.label5.Location = new Point(329, 13);
      this.label5.Name = "label5";
      this.label5.Size = new Size(80, 13);
      this.label5.TabIndex = 102;
      this.label5.Text = "Collected Data:";
      //
      // CollectLogsForm
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(601, 431);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.checkBoxUpload);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.progressBarCollectLog);
      this.Controls.Add(this.btnCollect);
      this.Controls.Add(this.textBoxErrorDescription);
      this.Controls.Add(this.textBoxCompanyName);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.textBoxProgressCollectLogs);
      this.Controls.Add(this.textBoxSupportTicket);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.checkedListBoxCaptureStates);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.Name = "CollectLogsForm";
      this.Text = "Collect Logs";
      this.Load += new EventHandler(this.CollectLogsForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
