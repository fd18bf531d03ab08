/*
 * Runs a Windows Forms front end for a support utility: Program.Main starts MainForm, whose links
 * open modal dialogs to collect logs, reproduce a problem, upload a zip file or change
 * configuration. MainForm keeps the last support ticket and company name, passes them into each
 * dialog's constructor and reads them back from the dialog's opContextLast once it closes.
 * UploadForm and ReproduceForm each read their controls into a new SupportOpContext and validate
 * it through SupportConfig. They then build an ordered list of capture steps ending with
 * CaptureCompleteState and hand the context to SupportOperationGui. Progress is written to the
 * form's text box and bar through SupportProgressTextbox, and only a run that completes without
 * throwing replaces opContextLast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Configuration.Install;
using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace DraleLin
{
  /// <summary>
  /// Provide an interface to read dialog inputs ans start support operations
  /// </summary>
  public class UploadForm : System.Windows.Forms.Form
  {
    private IContainer components;
    private OpenFileDialog openFileDialogUpload;
    private Label label1;
    private TextBox textBoxUploadFile;
    private Button btnUpload;
    private ProgressBar progressBarUpload;
    private Button btnCancel;
    private Button btnStartUpload;
    private Label label2;
    private TextBox textBoxUploadProgress;

    /// <summary>
    /// Keep an operation context to show in the next round of possible selections
    /// </summary>
    public SupportOpContext opContextLast = new SupportOpContext();

    /// <summary>
    /// The values MainForm remembered are copied into opContextLast. If no upload succeeds, these
    /// are exactly what MainForm reads back after the dialog closes, because only a successful
    /// upload replaces the context.
    /// </summary>
    public UploadForm(string lastSupportTicket, string lastCompanyName, string lastContactEmail)
    {
        // Set the Icon property manually because form designer get corrupted otherwise
        this.Icon = Properties.Resources.fenbefen_spiral;

        this.opContextLast.supportTicket = lastSupportTicket;
        this.opContextLast.companyName = lastCompanyName;
        this.opContextLast.contactEmail = lastContactEmail;

        this.InitializeComponent();
    }

    /// <summary>
    /// Handles the "..." button. It resolves the support directory into opContextLast.supportPaths
    /// so the file dialog opens in its basePathDir. Only when the user confirms with OK does it
    /// store the chosen path and bare file name and show the path in the file text box; Cancel
    /// leaves earlier values untouched.
    /// </summary>
    private void btnSelectUploadFile_Click(object sender, EventArgs e)
    {
      SupportOperationGui opGui = new SupportOperationGui();

      // select a zip file to upload
      SupportConfig.GetSupportDirectory(ref this.opContextLast.supportPaths);

      // show the file name in the dialog box
      System.Windows.Forms.Form thisForm = this;
      this.opContextLast.progress =
      new SupportProgressTextbox(ref this.textBoxUploadFile, ref this.progressBarUpload, ref thisForm);    

      this.openFileDialogUpload.InitialDirectory = this.opContextLast.supportPaths.basePathDir;
      // Show upload dialog for selecting a file
      DialogResult resultDialog = this.openFileDialogUpload.ShowDialog();
      if (DialogResult.OK == resultDialog)
      {
        this.opContextLast.compressedFilePath = openFileDialogUpload.FileName;

        // Path.GetFileName keeps only the last path segment, for example C:\logs\case.zip gives
        // case.zip.
        this.opContextLast.compressedFileName = Path.GetFileName(this.opContextLast.compressedFilePath);

        this.textBoxUploadFile.Text = this.opContextLast.compressedFilePath;
      }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// A thrown exception from SupportConfig.IsValidCustomerTicket becomes a message box naming the
    /// compressed file, and the method returns false. A plain false from the check is returned
    /// without any message from this form.
    /// </summary>
    private bool IsValidCustomerTicket(ref SupportOpContext opContext)
    {
      try
      {
        if (!SupportConfig.IsValidCustomerTicket(ref opContext, false))
        {
          return false;
        }
      }
      catch (Exception e)
      {
        MessageBox.Show(this, string.Format("Compressed file to upload has an invalid name format. {0} \n\n Error Detail: {1}", opContext.compressedFileName, e.Message));
        return false;
      }

      return true; // success
    }

    /// <summary>
    /// Read user settings from the selection dialog
    /// </summary>
    /// <param name="opContext">operation context</param>
    /// <returns>true if all settings are valid</returns>
    private bool ReadDialogSettings(ref SupportOpContext opContext)
    {
      // The context is built from the file text box text, so a hand-typed or edited path is used
      // as is. The file name is parsed first and the ticket checked second; either failing returns
      // false before the buttons are disabled, leaving the dialog usable. Any exception is caught,
      // shown and also yields false.
      bool isSuccess = false;
      try
      {
        // read user inputs from the upload dialog
        SupportConfig.GetSupportDirectory(ref opContext.supportPaths);

        // Create progress output
        // show it in the upload dialog box
        System.Windows.Forms.Form thisForm = this;
        opContext.progress =
        new SupportProgressTextbox(ref this.textBoxUploadProgress, ref this.progressBarUpload, ref thisForm);

        opContext.compressedFilePath = this.textBoxUploadFile.Text;

        opContext.compressedFileName =  Path.GetFileName(opContext.compressedFilePath);

        DateTime timeStamp = new DateTime();
        // A false result from ParseCompressedFile ends the method without a message from this
        // form.
        if (!SupportConfig.ParseCompressedFile(ref opContext, ref timeStamp))
        {
          return false; // invalid uploaded user file name
        }

        if (!IsValidCustomerTicket(ref opContext))
        {
          return false;
        }

        // The list is cleared first so it holds only this run's steps: the upload step, then
        // CaptureCompleteState last.
        opContext.requestedCollections.Clear();
        opContext.requestedCollections.Add(new CaptureUploadedLogs());

        opContext.requestedCollections.Add(new CaptureCompleteState()); // must end with finish step which closes readme and prints reminder

        // On this path uploadLogs is always true, unlike ReproduceForm, where it follows the
        // checkbox.
        opContext.uploadLogs = true;

        opContext.progress.ResetProgressBar();

        // The buttons are disabled only after every check has passed. btnStartUpload_Click
        // re-enables both once UploadLogs returns or throws.
        this.btnCancel.Enabled = false;
        this.btnStartUpload.Enabled = false;

        isSuccess = true;
      }
      catch (Exception e)
      {
        MessageBox.Show(this, string.Format("Unexpected error getting user input. Please re-enter the settings.\n\n Error Detail: {0}", e.Message));
      }

      return isSuccess;
    }

    /// <summary>
    /// Each click uses a fresh context, so a failed attempt never reaches opContextLast, which is
    /// replaced only after UploadLogs returns normally. The early return on invalid settings skips
    /// the re-enable lines, which does no harm because the buttons were not yet disabled.
    /// </summary>
    private void btnStartUpload_Click(object sender, EventArgs e)
    {
      SupportOpContext opContext = new SupportOpContext();

      try
      {
        // create GUI version of the operation
        SupportOperationGui opGui = new SupportOperationGui();

        if (!ReadDialogSettings(ref opContext))
        {
          return; // invalid user input in the setting dialog
        }

        opGui.UploadLogs(ref opContext);

        this.opContextLast = opContext; // save the context for later operations

      }
      catch (Exception exp)
      {
        string message = string.Format("Unexpected error uploading compressed file.\n\nError: {0}", exp.Message);
        MessageBox.Show(this, message, "IntelliFlash Data Protection Services");
        opContext.progress.ResetProgressBar();
      }
      // This point is reached after success or after a caught failure, and it restores the buttons
      // disabled in ReadDialogSettings.
      this.btnCancel.Enabled = true;
      this.btnStartUpload.Enabled = true;
    }

    private void UploadForm_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The components container is disposed only when disposing is true and it exists. base.Dispose
    /// then releases the form and its child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.openFileDialogUpload = new System.Windows.Forms.OpenFileDialog();
      this.label1 = new System.Windows.Forms.Label();
      this.textBoxUploadFile = new System.Windows.Forms.TextBox();
      this.btnUpload = new System.Windows.Forms.Button();
      this.progressBarUpload = new System.Windows.Forms.ProgressBar();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnStartUpload = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.textBoxUploadProgress = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // openFileDialogUpload
      // 
      this.openFileDialogUpload.Filter = "Zip Compressed Files|*.zip";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(118, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Selected file for upload:";
      // 
      // textBoxUploadFile
      // 
      this.textBoxUploadFile.Location = new System.Drawing.Point(12, 25);
      this.textBoxUploadFile.Name = "textBoxUploadFile";
      this.textBoxUploadFile.Size = new System.Drawing.Size(334, 20);
      this.textBoxUploadFile.TabIndex = 30;
      // 
      // btnUpload
      // 
      this.btnUpload.Location = new System.Drawing.Point(352, 25);
      this.btnUpload.Name = "btnUpload";
      this.btnUpload.Size = new System.Drawing.Size(35, 20);
      this.btnUpload.TabIndex = 40;
      this.btnUpload.Text = "...";
      this.btnUpload.UseVisualStyleBackColor = true;
      this.btnUpload.Click += new System.EventHandler(this.btnSelectUploadFile_Click);
      // 
      // progressBarUpload
      // 
      this.progressBarUpload.Location = new System.Drawing.Point(12, 83);
      this.progressBarUpload.Name = "progressBarUpload";
      this.progressBarUpload.Size = new System.Drawing.Size(375, 23);
      this.progressBarUpload.TabIndex = 3;
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(312, 308);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 4;
      this.btnCancel.Text = "Close";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnStartUpload
      // 
      this.btnStartUpload.Location = new System.Drawing.Point(231, 308);
      this.btnStartUpload.Name = "btnStartUpload";
      this.btnStartUpload.Size = new System.Drawing.Size(75, 23);
      this.btnStartUpload.TabIndex = 5;
      this.btnStartUpload.Text = "Upload";
      this.btnStartUpload.UseVisualStyleBackColor = true;
      this.btnStartUpload.Click += new System.EventHandler(this.btnStartUpload_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 67);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(87, 13);
      this.label2.TabIndex = 6;
      this.label2.Text = "Upload progress:";
      // 
      // textBoxUploadProgress
      // 
      this.textBoxUploadProgress.Location = new System.Drawing.Point(12, 113);
      this.textBoxUploadProgress.Multiline = true;
      this.textBoxUploadProgress.Name = "textBoxUploadProgress";
      this.textBoxUploadProgress.ReadOnly = true;
      this.textBoxUploadProgress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxUploadProgress.Size = new System.Drawing.Size(375, 190);
      this.textBoxUploadProgress.TabIndex = 11;
      this.textBoxUploadProgress.TabStop = false;
      // 
      // UploadForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(399, 343);
      this.Controls.Add(this.textBoxUploadProgress);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btnStartUpload);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.progressBarUpload);
      this.Controls.Add(this.btnUpload);
      this.Controls.Add(this.textBoxUploadFile);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "UploadForm";
      this.Text = "Upload";
      this.Load += new System.EventHandler(this.UploadForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    } // end of InitializeComponent
  }

  /// <summary>
  /// Provide an interface to read main dialog inputs
  /// </summary>
  public class MainForm : System.Windows.Forms.Form
  {
    private IContainer components;
    private LinkLabel linkLabelCollectLogs;
    private LinkLabel reproduceLink;
    private LinkLabel configureTdpsLink;
    private Button btnClose;
    private Label label1;
    private LinkLabel linkUploadCompressedFile;

    /// <summary>
    /// These values are passed into each dialog and refreshed from it after it closes. They live
    /// only as long as this form, and only the ticket and company name are read back.
    /// </summary>
    public string lastSupportTicket = string.Empty;
    public string lastCompanyName = string.Empty;
    public string lastContactEmail = string.Empty;

    public MainForm()
    {
        // Set the Icon property manually because form designer get corrupted otherwise
        this.Icon = Properties.Resources.fenbefen_spiral;

      this.InitializeComponent();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// ShowDialog blocks until the dialog closes, so opContextLast is read in its final state. The
    /// ticket and company name are then copied back for the next dialog.
    /// </summary>
    private void linkLabelCollectLogs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      CollectLogsForm collectForm = new CollectLogsForm(this.lastSupportTicket, this.lastCompanyName, this.lastContactEmail);
      collectForm.ShowDialog(this);

      if (collectForm.opContextLast != null)
      {
        this.lastSupportTicket = collectForm.opContextLast.supportTicket;
        this.lastCompanyName = collectForm.opContextLast.companyName;
      }
    }

    private void configureTdpsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The configuration dialog gets no remembered values, and nothing is read back from it.
      ConfigureTdpsForm configForm = new ConfigureTdpsForm();
      configForm.ShowDialog(this);
    }

    private void reproduceLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ReproduceForm opForm = new ReproduceForm(this.lastSupportTicket, this.lastCompanyName, this.lastContactEmail);
      opForm.ShowDialog(this);

      if (opForm.opContextLast != null)
      {
        this.lastSupportTicket = opForm.opContextLast.supportTicket;
        this.lastCompanyName = opForm.opContextLast.companyName;
      }
    }

    private void linkUploadCompressedFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // UploadForm replaces opContextLast only after a successful upload. A cancelled or failed
      // upload dialog therefore hands back the same ticket and company name it was given.
      UploadForm uploadForm = new UploadForm(this.lastSupportTicket, this.lastCompanyName, this.lastContactEmail);
      uploadForm.ShowDialog(this);

      if (uploadForm.opContextLast != null)
      {
        this.lastSupportTicket = uploadForm.opContextLast.supportTicket;
        this.lastCompanyName = uploadForm.opContextLast.companyName;
      }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.linkLabelCollectLogs = new System.Windows.Forms.LinkLabel();
      this.reproduceLink = new System.Windows.Forms.LinkLabel();
      this.configureTdpsLink = new System.Windows.Forms.LinkLabel();
      this.btnClose = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.linkUploadCompressedFile = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // linkLabelCollectLogs
      // 
      this.linkLabelCollectLogs.AutoSize = true;
      this.linkLabelCollectLogs.Location = new System.Drawing.Point(55, 45);
      this.linkLabelCollectLogs.Name = "linkLabelCollectLogs";
      this.linkLabelCollectLogs.Size = new System.Drawing.Size(77, 13);
      this.linkLabelCollectLogs.TabIndex = 2;
      this.linkLabelCollectLogs.TabStop = true;
      this.linkLabelCollectLogs.Text = "Collect log files";
      this.linkLabelCollectLogs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCollectLogs_LinkClicked);
      // 
      // reproduceLink
      // 
      this.reproduceLink.AutoSize = true;
      this.reproduceLink.Location = new System.Drawing.Point(55, 70);
      this.reproduceLink.Name = "reproduceLink";
      this.reproduceLink.Size = new System.Drawing.Size(100, 13);
      this.reproduceLink.TabIndex = 3;
      this.reproduceLink.TabStop = true;
      this.reproduceLink.Text = "Reproduce problem";
      this.reproduceLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.reproduceLink_LinkClicked);
      // 
      // configureTdpsLink
      // 
      this.configureTdpsLink.AutoSize = true;
      this.configureTdpsLink.Location = new System.Drawing.Point(55, 122);
      this.configureTdpsLink.Name = "configureTdpsLink";
      this.configureTdpsLink.Size = new System.Drawing.Size(173, 13);
      this.configureTdpsLink.TabIndex = 4;
      this.configureTdpsLink.TabStop = true;
      this.configureTdpsLink.Text = "Configure Data Protection Services";
      this.configureTdpsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.configureTdpsLink_LinkClicked);
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(282, 189);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 23);
      this.btnClose.TabIndex = 5;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 13);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(228, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "Welcome to the Data Protection Support utility:";
      // 
      // linkUploadCompressedFile
      // 
      this.linkUploadCompressedFile.AutoSize = true;
      this.linkUploadCompressedFile.Location = new System.Drawing.Point(55, 95);
      this.linkUploadCompressedFile.Name = "linkUploadCompressedFile";
      this.linkUploadCompressedFile.Size = new System.Drawing.Size(117, 13);
      this.linkUploadCompressedFile.TabIndex = 7;
      this.linkUploadCompressedFile.TabStop = true;
      this.linkUploadCompressedFile.Text = "Upload compressed file";
      this.linkUploadCompressedFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUploadCompressedFile_LinkClicked);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(369, 224);
      this.Controls.Add(this.linkUploadCompressedFile);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.configureTdpsLink);
      this.Controls.Add(this.reproduceLink);
      this.Controls.Add(this.linkLabelCollectLogs);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "MainForm";
      this.Text = "Data Protection Services Support";
      this.ResumeLayout(false);
      this.PerformLayout();

    } // end of InitializeComponent
  }

  internal static class Program
  {
    /// <summary>
    /// Windows Forms requires a single-threaded apartment on the UI thread, which common dialogs
    /// such as OpenFileDialog depend on.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // Both settings must be applied before the first window is created. Application.Run then
      // processes messages until MainForm closes, which ends the program.
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }

  namespace Properties
  {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {

      /// <summary>
      /// Synchronized wraps the single instance so that access through Default is
      /// thread-synchronized, and every caller shares it.
      /// </summary>
      private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

      public static Settings Default
      {
        get
        {
          return defaultInstance;
        }
      }
    }
  }

  /// <summary>
  /// Provide an interface to reproduce problem
  /// </summary>
  public class ReproduceForm : System.Windows.Forms.Form
  {
    private IContainer components;
    private CheckedListBox checkedListBoxCaptureStatesRepro;
    private TextBox textBoxSupportTicket;
    private TextBox textBoxCompanyName;
    private TextBox textBoxErrorDescription;
    private TextBox textBoxProgressRepro;
    private ProgressBar progressBarRepro;
    private Button btnCollect;
    private Button btnCancel;
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label1;
    private Label label5;
    private CheckBox checkBoxUploadRepro;
    private Label label6;

    /// <summary>
    /// Keep an operation context to show in the next round of possible selections
    /// </summary>
    public SupportOpContext opContextLast = new SupportOpContext();

    /// <summary>
    /// opContextLast is seeded before InitializeComponent so that ReproduceForm_Load can prefill
    /// the ticket and company name from it.
    /// </summary>
    public ReproduceForm(string lastSupportTicket, string lastCompanyName, string lastContactEmail)
    {
        // Set the Icon property manually because form designer get corrupted otherwise
        this.Icon = Properties.Resources.fenbefen_spiral;

      this.opContextLast.supportTicket = lastSupportTicket;
      this.opContextLast.companyName = lastCompanyName;
      this.opContextLast.contactEmail = lastContactEmail;

      this.InitializeComponent();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Read user settings from the selection dialog
    /// </summary>
    /// <param name="opContext">operation context</param>
    /// <returns>true if all settings are valid</returns>
    private bool ReadDialogSettings(ref SupportOpContext opContext)
    {
      // The steps run in order: resolve paths, attach progress output to this form and reset the
      // bar, copy the ticket, company and description, validate the ticket, then build the capture
      // list. Any exception, including the empty-selection one thrown below, is shown in a message
      // box and gives false.
      bool isSuccess = false;
      try
      {
        SupportConfig.GetSupportDirectory(ref opContext.supportPaths);

        // Create progress output
        // show it in the start dialog box
        System.Windows.Forms.Form thisForm = this;
        opContext.progress =
        new SupportProgressTextbox(ref this.textBoxProgressRepro, ref this.progressBarRepro, ref thisForm);

        opContext.progress.ResetProgressBar();

        // read user inputs from the reproduce dialog
        opContext.supportTicket = this.textBoxSupportTicket.Text;
        opContext.companyName = this.textBoxCompanyName.Text;
        opContext.problemDescription = this.textBoxErrorDescription.Text;

        // This calls the one-argument form of IsValidCustomerTicket, whereas UploadForm passes
        // false as a second argument.
        if (!SupportConfig.IsValidCustomerTicket(ref opContext))
        {
          return false;
        }

        // read selection of the CaptureStates to include in the report file
        opContext.requestedCollections.Clear();

        // The checked items are the ICaptureState objects added in ReproduceForm_Load, so the cast
        // recovers them in list order.
        foreach (Object checkedItem in this.checkedListBoxCaptureStatesRepro.CheckedItems)
        {
          ICaptureState capture = (ICaptureState)checkedItem;
          opContext.requestedCollections.Add(capture);
        }

        // With zero checked items this throws. The catch below shows the message and returns
        // false, so nothing runs.
        if (0 >= opContext.requestedCollections.Count)
        {
          throw new Exception("Empty list of data types to collect. You must check mark at least one type of data to collect.");
        }

        // Fixed steps follow the user's choices. With two items checked and upload on, the list
        // is: 2 chosen steps, ticket, compressed logs, cleanup, upload, complete, which is 7
        // entries. With upload off it is 6, and the complete step is always last.
        opContext.requestedCollections.Add(new CaptureTicketState());

        opContext.requestedCollections.Add(new CaptureCompressedLogs());
        opContext.requestedCollections.Add(new CaptureLogCleanup());

        opContext.uploadLogs = false;
        if (this.checkBoxUploadRepro.Checked)
        {
          opContext.uploadLogs = true;
          opContext.requestedCollections.Add(new CaptureUploadedLogs());
        }

        opContext.requestedCollections.Add(new CaptureCompleteState()); // must end with finish step which closes readme and prints reminder

        isSuccess = true;
      }
      catch (Exception exp)
      {
        MessageBox.Show(string.Format("Unexpected error getting user input. Please re-enter the settings.\n\nError: {0}", exp.Message));
      }

      return isSuccess;
    }

    /// <summary>
    /// The checklist is filled from SupportConfig.GetStateCaptures with every entry checked by
    /// default. The ticket and company boxes are prefilled only when the remembered value is
    /// non-empty, and upload defaults to on.
    /// </summary>
    private void ReproduceForm_Load(object sender, EventArgs e)
    {
      // populate available log capture types list
      List<ICaptureState> captureList = new List<ICaptureState>();
      SupportConfig.GetStateCaptures(ref captureList);

      // In the result dialog box, create checkable selection list of capture modules
      foreach (ICaptureState capture in captureList)
      {
        this.checkedListBoxCaptureStatesRepro.Items.Add(capture, true);
      }

      if(!String.IsNullOrEmpty(this.opContextLast.companyName))
      {
        this.textBoxCompanyName.Text = this.opContextLast.companyName;  
      }

      if (!String.IsNullOrEmpty(this.opContextLast.supportTicket))
      {
        this.textBoxSupportTicket.Text = this.opContextLast.supportTicket;
      }

      // Default to upload collected log files
      this.checkBoxUploadRepro.Checked = true;
    }

    /// <summary>
    /// The buttons are disabled only after the settings are validated, just before the reproduce
    /// run. FinishProgressBar and the replacement of opContextLast happen only when the run returns
    /// normally.
    /// </summary>
    private void btnCollect_Click(object sender, EventArgs e)
    {
      SupportOpContext opContext = new SupportOpContext();

      try
      {
        // create GUI version of the operation
        SupportOperationGui opGui = new SupportOperationGui();

        if (!ReadDialogSettings(ref opContext))
        {
          return; // invalid user input in the setting dialog
        }

        this.btnCancel.Enabled = false;
        this.btnCollect.Enabled = false;

        opGui.CollectLogsAndReproduceProblem(ref opContext);

        opContext.progress.FinishProgressBar();

        this.opContextLast = opContext; // save the context for later operations

      }
      catch (Exception exp)
      {
        String message = "Unexpected error reproducing the problem and collecting logs.";

        // A failure is reported twice: it is written into the progress text box and shown in an
        // error message box.
        opContext.progress.ShowProgressMessage(message + exp.Message);

        opContext.progress.PromptErrorMessageBox(message, exp.Message);
      }
      this.btnCancel.Enabled = true;
      this.btnCollect.Enabled = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReproduceForm));
      this.checkedListBoxCaptureStatesRepro = new System.Windows.Forms.CheckedListBox();
      this.textBoxSupportTicket = new System.Windows.Forms.TextBox();
      this.textBoxCompanyName = new System.Windows.Forms.TextBox();
      this.textBoxErrorDescription = new System.Windows.Forms.TextBox();
      this.textBoxProgressRepro = new System.Windows.Forms.TextBox();
      this.progressBarRepro = new System.Windows.Forms.ProgressBar();
      this.btnCollect = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.checkBoxUploadRepro = new System.Windows.Forms.CheckBox();
      this.label6 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // checkedListBoxCaptureStatesRepro
      // 
      this.checkedListBoxCaptureStatesRepro.FormattingEnabled = true;
      this.checkedListBoxCaptureStatesRepro.Location = new System.Drawing.Point(335, 27);
      this.checkedListBoxCaptureStatesRepro.Name = "checkedListBoxCaptureStatesRepro";
      this.checkedListBoxCaptureStatesRepro.Size = new System.Drawing.Size(250, 184);
      this.checkedListBoxCaptureStatesRepro.TabIndex = 14;
      // 
      // textBoxSupportTicket
      // 
      this.textBoxSupportTicket.Location = new System.Drawing.Point(13, 79);
      this.textBoxSupportTicket.Name = "textBoxSupportTicket";
      this.textBoxSupportTicket.Size = new System.Drawing.Size(191, 20);
      this.textBoxSupportTicket.TabIndex = 4;
      // 
      // textBoxCompanyName
      // 
      this.textBoxCompanyName.Location = new System.Drawing.Point(12, 118);
      this.textBoxCompanyName.Name = "textBoxCompanyName";
      this.textBoxCompanyName.Size = new System.Drawing.Size(311, 20);
      this.textBoxCompanyName.TabIndex = 9;
      // 
      // textBoxErrorDescription
      // 
      this.textBoxErrorDescription.Location = new System.Drawing.Point(12, 157);
      this.textBoxErrorDescription.Name = "textBoxErrorDescription";
      this.textBoxErrorDescription.Size = new System.Drawing.Size(311, 20);
      this.textBoxErrorDescription.TabIndex = 10;
      // 
      // textBoxProgressRepro
      // 
      this.textBoxProgressRepro.Location = new System.Drawing.Point(13, 253);
      this.textBoxProgressRepro.Multiline = true;
      this.textBoxProgressRepro.Name = "textBoxProgressRepro";
      this.textBoxProgressRepro.ReadOnly = true;
      this.textBoxProgressRepro.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxProgressRepro.Size = new System.Drawing.Size(573, 140);
      this.textBoxProgressRepro.TabIndex = 2000;
      this.textBoxProgressRepro.TabStop = false;
      // 
      // progressBarRepro
      // 
      this.progressBarRepro.Location = new System.Drawing.Point(12, 228);
      this.progressBarRepro.Name = "progressBarRepro";
      this.progressBarRepro.Size = new System.Drawing.Size(572, 19);
      this.progressBarRepro.TabIndex = 1000;
      // 
      // btnCollect
      // 
      this.btnCollect.Location = new System.Drawing.Point(430, 399);
      this.btnCollect.Name = "btnCollect";
      this.btnCollect.Size = new System.Drawing.Size(75, 23);
      this.btnCollect.TabIndex = 90;
      this.btnCollect.Text = "Reproduce";
      this.btnCollect.UseVisualStyleBackColor = true;
      this.btnCollect.Click += new System.EventHandler(this.btnCollect_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(511, 399);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 100;
      this.btnCancel.Text = "Close";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 63);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(200, 13);
      this.label2.TabIndex = 16;
      this.label2.Text = "Enter support ticket number (e.g. 67736):";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(10, 102);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(215, 13);
      this.label3.TabIndex = 17;
      this.label3.Text = "Enter the Company Name (e.g. ACME CO.)::";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(9, 141);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(214, 13);
      this.label4.TabIndex = 18;
      this.label4.Text = "Enter description of error (e.g. 'no snapshot')";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(287, 39);
      this.label1.TabIndex = 19;
      this.label1.Text = "This will collect initial system data, enable tracing, pause to \r\nreproduce the problem and finish by collecting  the problem \r\ndata to upload:";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(9, 212);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(118, 13);
      this.label5.TabIndex = 101;
      this.label5.Text = "Reproduction Progress:";
      // 
      // checkBoxUploadRepro
      // 
      this.checkBoxUploadRepro.AutoSize = true;
      this.checkBoxUploadRepro.Location = new System.Drawing.Point(12, 182);
      this.checkBoxUploadRepro.Name = "checkBoxUploadRepro";
      this.checkBoxUploadRepro.Size = new System.Drawing.Size(173, 17);
      this.checkBoxUploadRepro.TabIndex = 12;
      this.checkBoxUploadRepro.Text = "Upload collected data and logs";
      this.checkBoxUploadRepro.UseVisualStyleBackColor = true;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(335, 8);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(80, 13);
      this.label6.TabIndex = 103;
      this.label6.Text = "Collected Data:";
      // 
      // ReproduceForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(598, 434);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.checkBoxUploadRepro);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnCollect);
      this.Controls.Add(this.progressBarRepro);
      this.Controls.Add(this.textBoxProgressRepro);
      this.Controls.Add(this.textBoxErrorDescription);
      this.Controls.Add(this.textBoxCompanyName);
      this.Controls.Add(this.textBoxSupportTicket);
      this.Controls.Add(this.checkedListBoxCaptureStatesRepro);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ReproduceForm";
      this.Text = "Reproduce Problem";
      this.Load += new System.EventHandler(this.ReproduceForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    } // end of InitializeComponent
  } // end class
} // end name space
