/*
 * Lets the user turn Data Protection Services logging on or off, choose the agent's network
 * security protocol, and open dialogs for SQL Server logins and connection validation. On load,
 * the logging state comes from TdpsFeatures and the protocol from m_config, shown as text through
 * SupConst.kTlsMap. Apply writes the logging choice back, then saves the protocol only when the
 * combo text maps to a different key than the stored one. Load errors are swallowed silently,
 * while Apply errors are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Configuration.Install;
using System.Drawing;
using System.Windows.Forms;
using Mivenor.Dp.Install;
using DraleLin.Properties;

namespace DraleLin
{
  public class ConfigureTdpsForm : Form
  {
    private IContainer components = null;
    private Button btnOk;
    private Button btnCancel;
    private GroupBox groupBox1;
    private RadioButton radioBtnDisableLogging;
    private RadioButton radioBtnEnableLogging;
    private Label labeSecurityProtocol;
    private ComboBox cboxSecurityProtocol;
    private LinkLabel linkLabelConfigSqlLogin;
    private LinkLabel linkLabelUpgradeHostConfiguration;
    /// <summary>
    /// Holds the one HostConfiguration used by the load, the protocol lookup and Apply, each
    /// passing the same agent name string.
    /// </summary>
    private HostConfiguration m_config = new HostConfiguration();

    /// <summary>
    /// The HostConfiguration created here is never used; the form reads and writes through
    /// m_config.
    /// </summary>
    public ConfigureTdpsForm()
    {
      // InitializeComponent runs after this and sets Icon again from the form's resources, so that
      // icon is the one that remains.
      this.Icon = Resources.fenbefen_spiral;
      InitializeComponent();
      HostConfiguration cfg = new HostConfiguration();
    }

    /// <summary>
    /// Fills the dialog from stored state. Any failure in the try is swallowed, leaving Enable
    /// logging checked.
    /// </summary>
    private void ConfigureTdpsForm_Load(object sender, EventArgs e)
    {
      // Enable is preset before the try so a failed read still leaves one button checked.
      radioBtnEnableLogging.Checked = true;
      radioBtnDisableLogging.Checked = false;

      try
      {
        TdpsFeatures tdpsFeatures  = new TdpsFeatures();
        // Only a false result changes the preset, flipping the buttons to Disable.
        bool enabledLogging = tdpsFeatures.GetTdpLoggingEnabled();

        if (!enabledLogging)
        {
          radioBtnEnableLogging.Checked = false;
          radioBtnDisableLogging.Checked = true;
        }

        // If this read or the map lookup below throws, the catch skips the rest, so the combo gets
        // no items while the logging buttons keep whatever was already set.
        int securityProtocol = m_config.GetSecurityProtocol("MivenorDataProtectionAgent");
        // The combo text is set from the stored protocol before the choices are added, so the
        // current value shows even before the list is filled.
        cboxSecurityProtocol.Text = SupConst.kTlsMap[securityProtocol];

        // These display strings are the values cboxSecurityProtocol_GetValidValue later compares
        // the combo text against.
        cboxSecurityProtocol.Items.Add(SupConst.kTlsMap[HostConfiguration.SECURITYPROTOCOL_TLS_10]);
        cboxSecurityProtocol.Items.Add(SupConst.kTlsMap[HostConfiguration.SECURITYPROTOCOL_TLS_12]);
        cboxSecurityProtocol.Items.Add(SupConst.kTlsMap[HostConfiguration.SECURITYPROTOCOL_TLS_1012]);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Mirrors the enable button onto the disable button so exactly one of them is checked.
    /// </summary>
    private void radioBtnEnableLogging_CheckedChanged(object sender, EventArgs e)
    {
      if (radioBtnEnableLogging.Checked)
      {
        radioBtnDisableLogging.Checked = false;
      }
      else
      {
        radioBtnDisableLogging.Checked = true;
      }
    }

    /// <summary>
    /// Set the settings based on the user selections.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
      try
      {
        TdpsFeatures tdpsFeatures = new TdpsFeatures();

        // Logging is applied first. If it throws, the protocol is not saved and only the error box
        // is shown.
        if (radioBtnEnableLogging.Checked)
        {
          tdpsFeatures.EnableTdpsLogging();
        }
        else
        {
          tdpsFeatures.DisableTdpsLogging();
        }

        // This CancelEventArgs is not tied to any Validating event; it only carries the helper's
        // Cancel flag back to this method.
        CancelEventArgs cancelEventArgs = new CancelEventArgs();
        int securityProtocol = cboxSecurityProtocol_GetValidValue(sender, cancelEventArgs);
        // Cancel stays true when the selection is unchanged or unknown. The protocol is then left
        // alone, but the success message still shows.
        if (!cancelEventArgs.Cancel)
        {
          // Example: with TLS_10 stored and the TLS_12 text chosen, the helper returns the TLS_12
          // key with Cancel false, so the new value is written here.
          m_config.SetSecurityProtocol("MivenorDataProtectionAgent", securityProtocol);
        }

        MessageBox.Show(this, "Successfully set Data Protection Services settings.", "IntelliFlash Data Protection Services");
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, string.Format("Unexpected error adjusting settings.\n\nError: {0}", ex.Message), "IntelliFlash Data Protection Services");
      }
    }

    /// <summary>
    /// Close the dialog form.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private int cboxMaxSnapDatasets_Validating(object sender, CancelEventArgs e)
    {
      int snapDatasetsMax = SupConst.kTdpsSnapshotDatasetMaxDefault;
      string szMaxValue = "";

      try
      {
        szMaxValue = cboxSecurityProtocol.Text;
        if (!Int32.TryParse(szMaxValue, out snapDatasetsMax))
        {
          throw new Exception ("Failed to parse new maximum value as an integer.");
        }

        e.Cancel = false;
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, string.Format("Invalid value. {0}.  Error: {1}", szMaxValue, ex.Message));
        e.Cancel = true;
      }
      return snapDatasetsMax;
    }

    /// <summary>
    /// Maps the combo text back to its protocol key. Cancel is cleared only when the text matches a
    /// map entry whose key differs from the stored one. Otherwise it returns the stored value with
    /// Cancel set.
    /// </summary>
    private int cboxSecurityProtocol_GetValidValue(object sender, CancelEventArgs e)
    {
      // This default is returned only when GetSecurityProtocol throws, because a successful read
      // overwrites it.
      int securityProtocol = HostConfiguration.SECURITYPROTOCOL_TDPS_DEFAULT;
      e.Cancel = true;
      string newMaxDisplayValue = "";

      try
      {
        securityProtocol = m_config.GetSecurityProtocol("MivenorDataProtectionAgent");
        newMaxDisplayValue = cboxSecurityProtocol.Text;
        // String.Equals is an exact, case-sensitive comparison, so typed text differing in case or
        // spacing from every map value counts as unknown.
        foreach (KeyValuePair<int, string> pairKeyValue in SupConst.kTlsMap)
        {
          if (pairKeyValue.Value.Equals(cboxSecurityProtocol.Text) && securityProtocol != pairKeyValue.Key)
          {
            securityProtocol = pairKeyValue.Key;
            e.Cancel = false;
            // The loop stops at the first map entry whose text matches and whose key differs from
            // the stored one.
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, string.Format("Invalid value. {0}.  Error: {1}",  newMaxDisplayValue, ex.Message));
        e.Cancel = true;
      }
      return securityProtocol;
    }

    private void linkLabelConfigSqlLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // The using block disposes the dialog after ShowDialog returns. A NotSupportedException
        // from it is ignored without a message, while any other exception is reported.
        using (ConfigureApplicationLoginsListDialog loginsDialog = new ConfigureApplicationLoginsListDialog(ApplicationLoginType.SqlServer))
        {
          loginsDialog.ShowDialog(this);
        }
      }
      catch (NotSupportedException)
      {
      }
      catch (Exception commonEx)
      {
        MessageBox.Show(this, "Exception detected configuring Logins, error:" + commonEx.Message);
      }
    }

    private void linkLabelUpgradeHostConfiguration_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The storage dialog gets an empty state dictionary and a fresh InstallContext, so no
      // earlier install state is supplied.
      IDictionary stateSaverValues = new Dictionary<string, string>();
      InstallContext installContext = new InstallContext();

      // The dialog is opened with the "ValidateHostConfiguration" string. Nothing in this handler
      // catches exceptions, unlike the SQL login link.
      using (ConnectStorageSystemsDialog storageSystemsDialog = new ConnectStorageSystemsDialog("ValidateHostConfiguration", stateSaverValues, installContext))
      {
        storageSystemsDialog.ShowDialog(this);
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

    /// <summary>
    /// The Load handler is attached at the end, so ConfigureTdpsForm_Load runs only after every
    /// control here has been created and placed.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigureTdpsForm));
      this.btnOk = new Button();
      this.btnCancel = new Button();
      this.groupBox1 = new GroupBox();
      this.radioBtnDisableLogging = new RadioButton();
      this.radioBtnEnableLogging = new RadioButton();
      this.labeSecurityProtocol = new Label();
      this.cboxSecurityProtocol = new ComboBox();
      this.linkLabelConfigSqlLogin = new LinkLabel();
      this.linkLabelUpgradeHostConfiguration = new LinkLabel();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      //
      // btnOk
      //
      this.btnOk.Location = new Point(253, 241);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 0;
      this.btnOk.Text = "Apply";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      //
      // btnCancel
      //
      this.btnCancel.Location = new Point(334, 241);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "Close";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
      //
      // groupBox1
      //
      this.groupBox1.Controls.Add(this.radioBtnDisableLogging);
      this.groupBox1.Controls.Add(this.radioBtnEnableLogging);
      this.groupBox1.Location = new Point(52, 25);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(329, 91);
      this.groupBox1.TabIndex = 2;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Configure Data Protection Services logging:";
      //
      // radioBtnDisableLogging
      //
      this.radioBtnDisableLogging.AutoSize = true;
      this.radioBtnDisableLogging.Location = new Point(20, 54);
      this.radioBtnDisableLogging.Name = "radioBtnDisableLogging";
      this.radioBtnDisableLogging.Size = new Size(97, 17);
      this.radioBtnDisableLogging.TabIndex = 1;
      this.radioBtnDisableLogging.TabStop = true;
      this.radioBtnDisableLogging.Text = "Disable logging";
      this.radioBtnDisableLogging.UseVisualStyleBackColor = true;
      //
      // radioBtnEnableLogging
      //
      this.radioBtnEnableLogging.AutoSize = true;
      this.radioBtnEnableLogging.Location = new Point(20, 31);
      this.radioBtnEnableLogging.Name = "radioBtnEnableLogging";
      this.radioBtnEnableLogging.Size = new Size(95, 17);
      this.radioBtnEnableLogging.TabIndex = 0;
      this.radioBtnEnableLogging.TabStop = true;
      this.radioBtnEnableLogging.Text = "Enable logging";
      this.radioBtnEnableLogging.UseVisualStyleBackColor = true;
      this.radioBtnEnableLogging.CheckedChanged += new EventHandler(this.radioBtnEnableLogging_CheckedChanged);
      //
      // labeSecurityProtocol
      //
      this.labeSecurityProtocol.AutoSize = true;
      this.labeSecurityProtocol.CausesValidation = false;
      this.labeSecurityProtocol.Location = new Point(52, 140);
      this.labeSecurityProtocol.Name = "labeSecurityProtocol";
      this.labeSecurityProtocol.Size = new Size(136, 13);
      this.labeSecurityProtocol.TabIndex = 0;
      this.labeSecurityProtocol.Text = "Network Security Protocol: ";
      //
      // cboxSecurityProtocol
      //
      this.cboxSecurityProtocol.FormattingEnabled = true;
      this.cboxSecurityProtocol.Location = new Point(241, 137);
      this.cboxSecurityProtocol.Name = "cboxSecurityProtocol";
      this.cboxSecurityProtocol.Size = new Size(140, 21);
      this.cboxSecurityProtocol.TabIndex = 4;
      //
      // linkLabelConfigSqlLogin
      //
      this.linkLabelConfigSqlLogin.AutoSize = true;
      this.linkLabelConfigSqlLogin.Location = new Point(52, 170);
      this.linkLabelConfigSqlLogin.Name = "linkLabelConfigSqlLogin";
      this.linkLabelConfigSqlLogin.Size = new Size(185, 13);
      this.linkLabelConfigSqlLogin.TabIndex = 5;
      this.linkLabelConfigSqlLogin.TabStop = true;
      this.linkLabelConfigSqlLogin.Text = "Configure Microsoft SQL Server Login";
      this.linkLabelConfigSqlLogin.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelConfigSqlLogin_LinkClicked);
      //
      // linkLabelUpgradeHostConfiguration
      //
      this.linkLabelUpgradeHostConfiguration.AutoSize = true;
      this.linkLabelUpgradeHostConfiguration.Location = new Point(52, 199);
      this.linkLabelUpgradeHostConfiguration.Name = "linkLabelUpgradeHostConfiguration";
      this.linkLabelUpgradeHostConfiguration.Size = new Size(165, 13);
      this.linkLabelUpgradeHostConfiguration.TabIndex = 6;
      this.linkLabelUpgradeHostConfiguration.TabStop = true;
      this.linkLabelUpgradeHostConfiguration.Text = "Validate connection configuration";
      this.linkLabelUpgradeHostConfiguration.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelUpgradeHostConfiguration_LinkClicked);
      //
      // ConfigureTdpsForm
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(421, 276);
      this.Controls.Add(this.linkLabelUpgradeHostConfiguration);
      this.Controls.Add(this.linkLabelConfigSqlLogin);
      this.Controls.Add(this.cboxSecurityProtocol);
      this.Controls.Add(this.labeSecurityProtocol);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ConfigureTdpsForm";
      this.Text = "Configure Data Protection Services";
      this.Load += new EventHandler(this.ConfigureTdpsForm_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
