/*
 * A Windows Forms dialog that collects a storage array address, user name and password, either as
 * the default connection settings or as settings for one particular array, and then checks,
 * verifies and saves them through HostConfiguration. The constructor sets up the controls from an
 * optional existing setting and the requested operation (Add, Edit or Remove). It also fills the
 * combo boxes from settings tried earlier. The Connect click runs these steps in order: field
 * checks, copying controls into m_setting, overwrite confirmation, connection verification, then
 * saving. Any failed step sets DialogResult to None so the dialog stays open. For Remove, the
 * Shown event asks for confirmation, deletes the stored setting and closes the dialog. The
 * attempted list and status dictionary are the caller's own objects, so entries added or removed
 * here are visible to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Windows.Forms;

using DraleLin;

namespace Mivenor.Dp.Install
{
    public class ModifyStorageSystemConnectionDialog : Form
    {
        /// <summary>
        /// Prompt texts for the read-only box above the address combo. The constructor and
        /// rdbtnDefault_CheckedChanged switch between them.
        /// </summary>
        private static readonly string TXT_SYSTEMADDR_DEFAULTSETTING = "Enter a storage array 'network address' to validate the default connection settings (e.g. 10.10.11.23):";
        private static readonly string TXT_SYSTEMADDR_SPECIFICSETTING = "Enter a specific storage array 'network address' to configure it's particular connection settings (e.g. 10.10.11.23):";

        /// <summary>
        /// The constructor always replaces this initial instance. When it is given a setting, it
        /// builds a new object through StorageSystemSetting(settingIn) instead of keeping the
        /// caller's reference.
        /// </summary>
        public StorageSystemSetting m_setting = new StorageSystemSetting();
        /// <summary>
        /// Replaced in the constructor by the caller's list, so RecordAttempted adds to a list the
        /// caller keeps across dialog openings.
        /// </summary>
        public List<StorageSystemSetting> m_attemptedSettings = new List<StorageSystemSetting>();
        /// <summary>
        /// Keyed by StorageSystemDescription. The entry for the current setting is dropped after a
        /// successful verification or removal.
        /// </summary>
        public Dictionary<string, string> m_connectionStatus = new Dictionary<string, string>();

        private string m_eventType;
        private IDictionary m_stateSaver;
        private InstallContext m_context;  // when run from Setup - not from CA
        private TListboxOperation m_listboxOperation;

        public ModifyStorageSystemConnectionDialog(
            string eventType, 
            IDictionary stateSaver, 
            InstallContext context,
            StorageSystemSetting settingIn,
            TListboxOperation listOperationIn,
            List<StorageSystemSetting> attemptedSettings,
            Dictionary<string, string> connectionStatus)
        {
            InitializeComponent();
            m_eventType = eventType;
            m_stateSaver = stateSaver;
            m_context = context;
            // A null settingIn means a new entry. It starts with port 443, version "v1", the
            // default flag set and the Default radio selected.
            m_setting = new StorageSystemSetting();
            m_listboxOperation = listOperationIn;
            m_attemptedSettings = attemptedSettings;
            m_connectionStatus = connectionStatus;

            txboxStorageSystemAddress.Text = TXT_SYSTEMADDR_DEFAULTSETTING;
            
            // Stays empty for a new entry, so the address combo opens blank.
            string ssName = string.Empty;

            if (null == settingIn)
            {
                m_setting.Port = 443;
                m_setting.Version = "v1";

                m_setting.SetDefaultStorageSystem(true);
                rdbtnDefault.Checked = true;
                rdbtnDefault.Select();
            }
            else
            {
                // For an existing setting, the address and the Default/Specific choice are locked,
                // because they identify which stored entry is being changed.
                m_setting = new StorageSystemSetting(settingIn); 

                ssName = m_setting.StorageSystemDescription;
                if (m_setting.IsDefaultStorageSystem())
                { 
                    rdbtnDefault.Checked = true; 
                }
                else 
                { 
                    rdbtnSpecific.Checked = true;  
                }

                cboxStorageSystemAddress.Enabled = false;
                gboxSettingsTypeRadios.Enabled = false;
            }

            // Update the Dialog depending in the operation being done
            switch (m_listboxOperation)
            {
                case TListboxOperation.Add:
                    this.Text = "Add Storage System";
                    break;

                case TListboxOperation.Edit:
                    this.Text = "Edit Storage System";
                    // When editing the default setting, the address combo is enabled again and
                    // cleared. The entry has no fixed address; the prompt asks for an address only
                    // to validate the settings.
                    if (rdbtnDefault.Checked)  
                    {  
                        cboxStorageSystemAddress.Enabled = true; 
                        ssName = string.Empty;  
                    }
                    // Only a specific-system edit still has the address combo disabled here. Its
                    // instructional prompt is replaced by a plain field label.
                    if (false == cboxStorageSystemAddress.Enabled) // Not a 'default' type connection
                    {
                        txboxStorageSystemAddress.Text = "\t\r\nStorage System Address:"; 
                        txboxStorageSystemAddress.Enabled = false;
                    }
                    break;

                // Remove disables every input. The removal itself is done by ProcessRemove once
                // the form is shown.
                case TListboxOperation.Remove:
                    this.Text = "Remove Storage System";
                    txboxStorageSystemAddress.Text = "\t\r\nStorage System Address:";
                    txboxStorageSystemAddress.Enabled = false;
                    txboxPassword.Enabled = false;
                    txtboxPasswordConfirm.Enabled = false;
                    cboxStorageSystemAddress.Enabled = false;
                    cboxUserName.Enabled = false;
                    break;
            }

            cboxStorageSystemAddress.Text = ssName;
            txboxPassword.Text = m_setting.Credentials.Password;
            cboxUserName.Text = m_setting.Credentials.UserName;
            // Both password boxes get the stored password, so an unchanged edit passes the match
            // check in AreSettingsValid.
            txtboxPasswordConfirm.Text = m_setting.Credentials.Password;

            //
            // Fill the combobox with existing values based on what has been done so far
            // - in this session.
            //
            foreach (StorageSystemSetting ptrSetting in m_attemptedSettings)
            {
                // Default settings are left out of the address list. User names are added only if
                // an exact, case-sensitive match is not already present.
                if (false == ptrSetting.IsDefaultStorageSystem())
                {
                    cboxStorageSystemAddress.Items.Add(ptrSetting.StorageSystemDescription);
                }
                if (false == cboxUserName.Items.Contains(ptrSetting.Credentials.UserName))
                {
                    cboxUserName.Items.Add(ptrSetting.Credentials.UserName);
                }
            }
        }

        //
        // methods
        //

        private void RecordAttempted(StorageSystemSetting settingIn)
        {
            // Names are compared ignoring case, and the first match returns without updating. For
            // example, after "Array1" is recorded, a later "ARRAY1" attempt is not added and the
            // earlier credentials stay in the list.
            foreach (StorageSystemSetting ptrSetting in m_attemptedSettings) 
            {
                if (0 == string.Compare(ptrSetting.StorageSystemName, settingIn.StorageSystemName, true))
                {
                    return;       // Maintain only one copy of a 'specific' system name
                }
            }

            StorageSystemSetting attemptedOne = new StorageSystemSetting(settingIn);
            m_attemptedSettings.Add(attemptedOne);
            return;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, showing one message and
        /// returning false. The address must pass ValidateName.IsStorageSystemNameValid, and no
        /// field may be empty.
        /// </summary>
        private bool AreSettingsValid()
        {
            if (!ValidateName.IsStorageSystemNameValid(cboxStorageSystemAddress.Text))
            {
                MessageBox.Show(string.Format("Please enter a valid storage system address[{0}]. It must be in a valid IPV4 or DNS address or COMPUTER name format.", cboxStorageSystemAddress.Text));
                return false;
            }

            if (String.IsNullOrEmpty(cboxUserName.Text))
            {
                MessageBox.Show("Please enter a valid user name.");
                return false;
            }

            if (String.IsNullOrEmpty(txboxPassword.Text))
            {
                MessageBox.Show("Please enter a password.");
                return false;
            }

            if (String.IsNullOrEmpty(txtboxPasswordConfirm.Text))
            {
                MessageBox.Show("Please confirm the password you entered.");
                return false;
            }

            // Passwords are compared case-sensitively (ignoreCase false), so "Secret" and "secret"
            // are rejected as different.
            if (0 != string.Compare(txboxPassword.Text, txtboxPasswordConfirm.Text, false))
            {
                MessageBox.Show(this, "The passwords entered do not match. Please enter matching passwords.");
                return false;
            }

            return true;
        }

        private bool IsOverwriteExistingStorageSystemOk()
        {
            bool retVal = false;

            try
            {
                // Only Add looks for an existing entry. Edit and Remove go straight to retVal =
                // true.
                if (TListboxOperation.Add == m_listboxOperation)
                {
                    HostConfiguration hostDomainManager = new HostConfiguration();
                    string ssName = m_setting.StorageSystemName;
                    // For a default setting, the lookup uses the default storage system address
                    // instead of the typed name.
                    if (rdbtnDefault.Checked)
                    {
                        ssName = StorageSystemSetting.GetDefaultStorageSystemAddress();
                    }

                    List<StorageSystemSetting> currentConfig = hostDomainManager.GetStorageSystemSettings(new string[1] {ssName});
                    // A failed count of zero means the lookup found an existing entry, so the user
                    // is asked before it is overwritten. The question defaults to No (Button2).
                    if ( 0 >= hostDomainManager.GetFailedCount(currentConfig))
                    {
                        DialogResult result = MessageBox.Show(this,
                            "The settings for the storage system you entered already exist. Do you want to overwrite those settings?",
                            InstallConstants.MSGCAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2);
                        if (DialogResult.Yes != result) { return false; }
                    }
                }

                retVal = true;
            }
            catch( Exception exc)
            {
                // Any exception leaves retVal false, so a failed lookup blocks the Add just as a
                // No answer does.
                MessageBox.Show(this, string.Format("Error detected while getting the storage system settings. Details:{0}", exc.Message));
            }

            return retVal;
        }

        private bool DoStorageSystemConnectionSettingsWork()
        {
            bool retVal = false;

            try
            {
                //
                // Added as an attempted setting.
                //
                RecordAttempted(m_setting);

                StorageSystemFactory factory = new StorageSystemFactory();
                IStorageSystem storageSystem = factory.Create(m_setting.StorageSystemName, m_setting.ArrayGuid);

                // A failed verification surfaces as an exception, caught below, so retVal stays
                // false and the dialog stays open.
                storageSystem.VerifyConnectionSettings(m_setting, false);

                retVal = true;
                m_connectionStatus.Remove(m_setting.StorageSystemDescription);
            }
            catch (ZebiSystemException zseExc)
            {
                // This error type carries its own message, details and code, shown in place of the
                // generic Message.
                MessageBox.Show(this, string.Format("Error detected validating the connection settings.\n\nDetails: {0} {1} \ncode: {2}", zseExc.m_zebiException.message, zseExc.m_zebiException.details, zseExc.m_zebiException.code));
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, string.Format("Error detected validating the connection settings.\n\nDetails: {0} {1}", exc.Message, TMarshal.GetExceptionInnerMessage(exc)));
            }

            return retVal;
        }

        private bool SaveStorageSystemSettings()
        {
            bool retVal = false;

            try
            {
                HostConfiguration hostDomainManager = new HostConfiguration();
                List<StorageSystemSetting> saveTheseSettings = new List<StorageSystemSetting>();

                // A default setting is marked default and given ArrayGuid TVALUE_UNSUPPORTED
                // before saving, whatever array it was verified against.
                if (rdbtnDefault.Checked)
                {
                    m_setting.SetDefaultStorageSystem(true);
                    m_setting.ArrayGuid = HostConfiguration.TVALUE_UNSUPPORTED;
                }

                //
                // Initial support is for only one setting at a time (from the dialog box)
                //
                saveTheseSettings.Add(m_setting);
                hostDomainManager.SetStorageSystemSettings(ref saveTheseSettings);
                // Failures are reported per item in the list, not thrown. The failed item's stored
                // exception is rethrown so the catch below shows its message.
                if (0 < hostDomainManager.GetFailedCount(saveTheseSettings))
                {
                    StorageSystemSetting failedItem = hostDomainManager.GetFailedSetting(saveTheseSettings);
                    throw failedItem.m_exception;
                }

                retVal = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, string.Format("Error detected while saving the settings. Details:{0}", exc.Message));
            }

            return retVal;
        }

        /// <summary>
        /// Copies the controls into m_setting and clears m_exception, so an error kept from an
        /// earlier attempt is not carried into this save. The default flag is not set here;
        /// SaveStorageSystemSettings sets it.
        /// </summary>
        private void LoadSettingsFromDialog()
        {
            m_setting.StorageSystemName     = cboxStorageSystemAddress.Text;
            m_setting.Credentials.UserName  = cboxUserName.Text;
            m_setting.Credentials.Password  = txboxPassword.Text;
            m_setting.m_exception = null;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Each step depends on the one before it. Saving happens only after the connection has
        /// verified. Setting DialogResult to OK at the end closes the modal dialog; Remove reaches
        /// no success message here.
        /// </summary>
        private void connectOkButton_Click(object sender, EventArgs e)
        {
            if (false == AreSettingsValid())
            {
                DialogResult = DialogResult.None;
                return;    // Keep the dialog onscreen
            }

            LoadSettingsFromDialog();

            if (false == IsOverwriteExistingStorageSystemOk())
            {
                DialogResult = DialogResult.None;
                return;
            }

            if( false == DoStorageSystemConnectionSettingsWork() )
            {
                DialogResult = DialogResult.None;
                return;
            }

            if (false == SaveStorageSystemSettings())
            {
                DialogResult = DialogResult.None;
                return;
            }

            switch (m_listboxOperation)
            {
                case TListboxOperation.Add:
                    MessageBox.Show(this, string.Format("Successfully added the storage system connection: {0}", m_setting.StorageSystemDescription));
                    break;

                case TListboxOperation.Edit:
                    MessageBox.Show(this, string.Format("Successfully edited the storage system connection: {0}", m_setting.StorageSystemDescription));
                    break;
            }

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Called from the Shown handler, and does nothing unless the operation is Remove. DoEvents
        /// lets the form finish painting before the modal question appears.
        /// </summary>
        private void ProcessRemove()
        {
            if (TListboxOperation.Remove != m_listboxOperation)
            {
                return; // There is no remove needed to be asked by the admin
            }

            Application.DoEvents();

            string questStr = string.Format("Are you sure you want to remove this storage system ({0}) connection?", m_setting.StorageSystemDescription);
            // The question defaults to No. Whatever the answer, and whether or not removal
            // succeeds, the dialog closes at the end.
            if (DialogResult.Yes == MessageBox.Show(questStr, InstallConstants.MSGCAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2))
            {
                try
                {
                    HostConfiguration hostDomainManager = new HostConfiguration();
                    string ssName = m_setting.StorageSystemName;
                    if (rdbtnDefault.Checked)
                    {
                        ssName = StorageSystemSetting.GetDefaultStorageSystemAddress();
                    }

                    // Removal uses the same name rule as the overwrite check: the default address
                    // for a default setting, otherwise the setting's own name.
                    List<StorageSystemSetting> removeThisSetting = hostDomainManager.RemoveStorageSystemSettings(new string[1] { ssName });
                    if (0 < hostDomainManager.GetFailedCount(removeThisSetting))
                    {
                        StorageSystemSetting failedItem = hostDomainManager.GetFailedSetting(removeThisSetting);
                        throw failedItem.m_exception;
                    }

                    DialogResult = DialogResult.OK;
                    m_connectionStatus.Remove(m_setting.StorageSystemDescription);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(string.Format("Error detected while removing the setting. Details:{0}", exc.Message));
                    // A failed removal returns Cancel, so the caller can tell it apart from a
                    // successful removal, which returns OK.
                    DialogResult = DialogResult.Cancel;
                }

            }

            Close();
            return;
        }

        private void ModifyStorageSystemConnectionDialog_Shown(object sender, EventArgs e)
        {
            ProcessRemove(); // If remove operation being done
        }

        private void rdbtnDefault_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the prompt text in line with the selected radio, including when the
            // constructor sets Checked.
            if (rdbtnDefault.Checked) 
            {
                txboxStorageSystemAddress.Text = TXT_SYSTEMADDR_DEFAULTSETTING; 
            }
            else
            {
                txboxStorageSystemAddress.Text = TXT_SYSTEMADDR_SPECIFICSETTING;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                (null != components))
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
            this.credentialsGroupBox = new System.Windows.Forms.GroupBox();
            this.txtboxPasswordConfirm = new System.Windows.Forms.TextBox();
            this.txboxPassword = new System.Windows.Forms.TextBox();
            this.labelConfirmPassword = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.cboxUserName = new System.Windows.Forms.ComboBox();
            this.cboxStorageSystemAddress = new System.Windows.Forms.ComboBox();
            this.btnConnectOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gboxSystemAddress = new System.Windows.Forms.GroupBox();
            this.txboxStorageSystemAddress = new System.Windows.Forms.TextBox();
            this.rdbtnDefault = new System.Windows.Forms.RadioButton();
            this.rdbtnSpecific = new System.Windows.Forms.RadioButton();
            this.gboxSettingsTypeRadios = new System.Windows.Forms.GroupBox();
            this.credentialsGroupBox.SuspendLayout();
            this.gboxSystemAddress.SuspendLayout();
            this.gboxSettingsTypeRadios.SuspendLayout();
            this.SuspendLayout();
            // 
            // credentialsGroupBox
            // 
            this.credentialsGroupBox.Controls.Add(this.txtboxPasswordConfirm);
            this.credentialsGroupBox.Controls.Add(this.txboxPassword);
            this.credentialsGroupBox.Controls.Add(this.labelConfirmPassword);
            this.credentialsGroupBox.Controls.Add(this.labelPassword);
            this.credentialsGroupBox.Controls.Add(this.labelUserName);
            this.credentialsGroupBox.Controls.Add(this.cboxUserName);
            this.credentialsGroupBox.Location = new System.Drawing.Point(15, 169);
            this.credentialsGroupBox.Name = "credentialsGroupBox";
            this.credentialsGroupBox.Size = new System.Drawing.Size(360, 183);
            this.credentialsGroupBox.TabIndex = 100;
            this.credentialsGroupBox.TabStop = false;
            this.credentialsGroupBox.Text = "Storage System Credentials:";
            // 
            // txtboxPasswordConfirm
            // 
            this.txtboxPasswordConfirm.Location = new System.Drawing.Point(13, 152);
            this.txtboxPasswordConfirm.Name = "txtboxPasswordConfirm";
            this.txtboxPasswordConfirm.PasswordChar = '*';
            this.txtboxPasswordConfirm.Size = new System.Drawing.Size(334, 20);
            this.txtboxPasswordConfirm.TabIndex = 130;
            // 
            // txboxPassword
            // 
            this.txboxPassword.Location = new System.Drawing.Point(13, 101);
            this.txboxPassword.Name = "txboxPassword";
            this.txboxPassword.PasswordChar = '*';
            this.txboxPassword.Size = new System.Drawing.Size(334, 20);
            this.txboxPassword.TabIndex = 120;
            // 
            // labelConfirmPassword
            // 
            this.labelConfirmPassword.AutoSize = true;
            this.labelConfirmPassword.CausesValidation = false;
            this.labelConfirmPassword.Location = new System.Drawing.Point(10, 136);
            this.labelConfirmPassword.Name = "labelConfirmPassword";
            this.labelConfirmPassword.Size = new System.Drawing.Size(94, 13);
            this.labelConfirmPassword.TabIndex = 0;
            this.labelConfirmPassword.Text = "Confirm Password:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(10, 84);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(10, 26);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(63, 13);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User Name:";
            // 
            // cboxUserName
            // 
            this.cboxUserName.FormattingEnabled = true;
            this.cboxUserName.Location = new System.Drawing.Point(13, 42);
            this.cboxUserName.Name = "cboxUserName";
            this.cboxUserName.Size = new System.Drawing.Size(334, 21);
            this.cboxUserName.Sorted = true;
            this.cboxUserName.TabIndex = 110;
            // 
            // cboxStorageSystemAddress
            // 
            this.cboxStorageSystemAddress.FormattingEnabled = true;
            this.cboxStorageSystemAddress.Location = new System.Drawing.Point(13, 42);
            this.cboxStorageSystemAddress.Name = "cboxStorageSystemAddress";
            this.cboxStorageSystemAddress.Size = new System.Drawing.Size(334, 21);
            this.cboxStorageSystemAddress.Sorted = true;
            this.cboxStorageSystemAddress.TabIndex = 40;
            // 
            // btnConnectOk
            // 
            this.btnConnectOk.Location = new System.Drawing.Point(219, 382);
            this.btnConnectOk.Name = "btnConnectOk";
            this.btnConnectOk.Size = new System.Drawing.Size(75, 23);
            this.btnConnectOk.TabIndex = 140;
            this.btnConnectOk.Text = "Connect";
            this.btnConnectOk.UseVisualStyleBackColor = true;
            this.btnConnectOk.Click += new System.EventHandler(this.connectOkButton_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(300, 382);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 150;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // gboxSystemAddress
            // 
            this.gboxSystemAddress.Controls.Add(this.txboxStorageSystemAddress);
            this.gboxSystemAddress.Controls.Add(this.cboxStorageSystemAddress);
            this.gboxSystemAddress.Location = new System.Drawing.Point(15, 85);
            this.gboxSystemAddress.Name = "gboxSystemAddress";
            this.gboxSystemAddress.Size = new System.Drawing.Size(360, 78);
            this.gboxSystemAddress.TabIndex = 30;
            this.gboxSystemAddress.TabStop = false;
            // 
            // txboxStorageSystemAddress
            // 
            this.txboxStorageSystemAddress.BackColor = System.Drawing.SystemColors.Control;
            this.txboxStorageSystemAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txboxStorageSystemAddress.Location = new System.Drawing.Point(13, 10);
            this.txboxStorageSystemAddress.Multiline = true;
            this.txboxStorageSystemAddress.Name = "txboxStorageSystemAddress";
            this.txboxStorageSystemAddress.ReadOnly = true;
            this.txboxStorageSystemAddress.Size = new System.Drawing.Size(334, 26);
            this.txboxStorageSystemAddress.TabIndex = 200;
            this.txboxStorageSystemAddress.TabStop = false;
            this.txboxStorageSystemAddress.Text = "Enter a one time validation Storage System Address for the default connection (e." +
                "g. 10.10.11.23):";
            // 
            // rdbtnDefault
            // 
            this.rdbtnDefault.AutoSize = true;
            this.rdbtnDefault.Checked = true;
            this.rdbtnDefault.Location = new System.Drawing.Point(35, 19);
            this.rdbtnDefault.Name = "rdbtnDefault";
            this.rdbtnDefault.Size = new System.Drawing.Size(292, 17);
            this.rdbtnDefault.TabIndex = 10;
            this.rdbtnDefault.TabStop = true;
            this.rdbtnDefault.Text = "\'default\' connection settings (for any unspecified  system)";
            this.rdbtnDefault.UseVisualStyleBackColor = true;
            this.rdbtnDefault.CheckedChanged += new System.EventHandler(this.rdbtnDefault_CheckedChanged);
            // 
            // rdbtnSpecific
            // 
            this.rdbtnSpecific.AutoSize = true;
            this.rdbtnSpecific.Location = new System.Drawing.Point(35, 42);
            this.rdbtnSpecific.Name = "rdbtnSpecific";
            this.rdbtnSpecific.Size = new System.Drawing.Size(243, 17);
            this.rdbtnSpecific.TabIndex = 20;
            this.rdbtnSpecific.Text = "specific settings for a particular storage system";
            this.rdbtnSpecific.UseVisualStyleBackColor = true;
            // 
            // gboxSettingsTypeRadios
            // 
            this.gboxSettingsTypeRadios.Controls.Add(this.rdbtnDefault);
            this.gboxSettingsTypeRadios.Controls.Add(this.rdbtnSpecific);
            this.gboxSettingsTypeRadios.Location = new System.Drawing.Point(15, 12);
            this.gboxSettingsTypeRadios.Name = "gboxSettingsTypeRadios";
            this.gboxSettingsTypeRadios.Size = new System.Drawing.Size(360, 77);
            this.gboxSettingsTypeRadios.TabIndex = 5;
            this.gboxSettingsTypeRadios.TabStop = false;
            this.gboxSettingsTypeRadios.Text = "Please enter settings that will be used as the:";
            // 
            // ModifyStorageSystemConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 417);
            this.Controls.Add(this.gboxSettingsTypeRadios);
            this.Controls.Add(this.gboxSystemAddress);
            this.Controls.Add(this.credentialsGroupBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConnectOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ModifyStorageSystemConnectionDialog";
            this.ShowIcon = false;
            this.Text = "Add Storage System";
            this.Shown += new System.EventHandler(this.ModifyStorageSystemConnectionDialog_Shown);
            this.credentialsGroupBox.ResumeLayout(false);
            this.credentialsGroupBox.PerformLayout();
            this.gboxSystemAddress.ResumeLayout(false);
            this.gboxSystemAddress.PerformLayout();
            this.gboxSettingsTypeRadios.ResumeLayout(false);
            this.gboxSettingsTypeRadios.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        //
        // Private Controls Data Members
        //
        private System.ComponentModel.IContainer components;
        private ComboBox cboxStorageSystemAddress;
        private GroupBox credentialsGroupBox;
        private ComboBox cboxUserName;
        private Label labelUserName;
        private TextBox txtboxPasswordConfirm;
        private TextBox txboxPassword;
        private Label labelConfirmPassword;
        private Label labelPassword;
        private Button btnConnectOk;
        private Button btnCancel;
        private GroupBox gboxSystemAddress;
        private RadioButton rdbtnDefault;
        private RadioButton rdbtnSpecific;
        private GroupBox gboxSettingsTypeRadios;
        /// <summary>
        /// A borderless, read-only, multiline box used as a changeable label above the address
        /// combo. It is not an input field.
        /// </summary>
        private TextBox txboxStorageSystemAddress;

    }
}
