using System;
using System.Windows.Forms;

namespace DraleLin
{
  /// <summary>
  /// The support flow of SupportOperationCollectLogs with the window's answers in place of the
  /// console prompts: the form has already taken the ticket and the user's choices (collect,
  /// reproduce, upload), and the user is asked only to say when the problem is reproduced.
  /// </summary>
  public class SupportOperationGui : SupportOperationCollectLogs
  {
    public override string PromptForCustomerTicket(ref SupportOpContext opContext)
    {
      return string.Empty;
    }

    public override string PromptToGatherSystemInfo(ref SupportOpContext opContext)
    {
      return "YES";
    }

    public override string PromptToGatherReproSystemInfo(ref SupportOpContext opContext)
    {
      return "YES";
    }

    public override string PromptToStartReproductionPrepare(ref SupportOpContext opContext)
    {
      return "YES";
    }

    public override string PromptToStartReproducing(ref SupportOpContext opContext)
    {
      SupDialogResult result = opContext.progress.PromptMessageBox(
        "VSS and DPS tracing was successfully started.\n\nPlease reproduce the issue you have been seeing, then press OK to continue the collection of the reproduced state.");
      return SupDialogResult.OK == result ? "YES" : "QUIT";
    }

    public override string PromptToUploadLogs(ref SupportOpContext opContext)
    {
      return opContext.uploadLogs ? "YES" : "SKIP";
    }
  }

  /// <summary>
  /// Progress of a support operation in a form's text box and progress bar, with its prompts as
  /// message boxes over the form.
  /// </summary>
  public class SupportProgressTextbox : ISupportProgress
  {
    private readonly TextBox textBox;
    private readonly ProgressBar progressBar;
    private readonly Form form;

    public SupportProgressTextbox(ref TextBox textBoxIn, ref ProgressBar progressBarIn, ref Form formIn)
    {
      textBox = textBoxIn;
      progressBar = progressBarIn;
      form = formIn;
    }

    public virtual bool ShowProgressMessage(string line)
    {
      if (textBox.InvokeRequired)
      {
        return (bool)textBox.Invoke(new AppendTextBoxCallback(ShowProgressMessage), line);
      }
      textBox.AppendText(line + Environment.NewLine);
      Application.DoEvents();
      return true;
    }

    public SupDialogResult PromptMessageBox(string message)
    {
      DialogResult result = MessageBox.Show(form, message, SupConst.kMessageCaption, MessageBoxButtons.OKCancel);
      return DialogResult.OK == result ? SupDialogResult.OK : SupDialogResult.Cancel;
    }

    public SupDialogResult PromptErrorMessageBox(string message, string errorDetail)
    {
      MessageBox.Show(form, string.Format("{0}\n\n Error: {1}", message, errorDetail), SupConst.kMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      return SupDialogResult.OK;
    }

    /// <summary>
    /// The bar moves on by the step and starts over once it is full, as work goes on.
    /// </summary>
    public void StepProgressBar(int step)
    {
      progressBar.Value = progressBar.Value + step > progressBar.Maximum ? progressBar.Minimum : progressBar.Value + step;
      Application.DoEvents();
    }

    public void FinishProgressBar()
    {
      progressBar.Value = progressBar.Maximum;
    }

    public void ResetProgressBar()
    {
      progressBar.Value = progressBar.Minimum;
    }
  }

  /// <summary>
  /// Progress of the collect logs form, written through the form's own progress line.
  /// </summary>
  public class SupportProgressCollectLogs : SupportProgressTextbox
  {
    private readonly CollectLogsForm collectLogsForm;

    public SupportProgressCollectLogs(ref CollectLogsForm collectLogsFormIn, ref Form parentForm)
      : base(ref collectLogsFormIn.textBoxProgressCollectLogs, ref collectLogsFormIn.progressBarCollectLog, ref parentForm)
    {
      collectLogsForm = collectLogsFormIn;
    }

    public override bool ShowProgressMessage(string line)
    {
      collectLogsForm.ShowProgressMessageCollectLogs(line);
      Application.DoEvents();
      return true;
    }
  }
}
