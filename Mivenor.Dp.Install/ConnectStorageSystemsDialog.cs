/*
 * Shows the host configuration's storage system connections that loaded without failure, each with
 * its user, version, array guid and a status taken from the last validation, or "OK". Two
 * collections outlive every reload of the list and are shared with the modify dialog: the
 * connections seen so far and the recorded error messages. After an OK from the modify dialog, or
 * after a validation, the list is rebuilt from a fresh HostConfiguration. When the dialog is
 * opened for ValidateHostConfiguration, validation starts as soon as the form is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Drawing;
using System.Windows.Forms;
using DraleLin;

namespace Mivenor.Dp.Install
{
    /// <summary>
    /// The storage system connections of the host configuration, with their status. Add, Edit and
    /// Remove open ModifyStorageSystemConnectionDialog; opened to validate the host configuration,
    /// it first runs the configuration upgrade with its progress dialog.
    /// </summary>
    public class ConnectStorageSystemsDialog : Form
    {
        private readonly string m_eventType;
        private readonly IDictionary m_stateSaver;
        private readonly InstallContext m_context;
        /// <summary>
        /// Every connection listed since the dialog opened, one per description; this class adds
        /// entries but never removes them, so a connection removed later stays here.
        /// </summary>
        private readonly List<StorageSystemSetting> m_attemptedSettings = new List<StorageSystemSetting>();
        /// <summary>
        /// Maps a connection's description to its last validation error. This class only adds or
        /// overwrites entries, so an error stays until a later validation replaces it.
        /// </summary>
        private readonly Dictionary<string, string> m_connectionStatus = new Dictionary<string, string>();
        private readonly ListView lvStorageSystems = new ListView();
        private readonly Label labelStatus = new Label();

        public ConnectStorageSystemsDialog(string eventType, IDictionary stateSaver, InstallContext context)
        {
            m_eventType = eventType;
            m_stateSaver = stateSaver;
            m_context = context;
            InitializeComponent();
            LoadStorageSystems();
        }

        private void InitializeComponent()
        {
            Text = "Storage System Connections";
            ClientSize = new Size(620, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            lvStorageSystems.SetBounds(12, 12, 500, 240);
            lvStorageSystems.View = View.Details;
            lvStorageSystems.FullRowSelect = true;
            lvStorageSystems.MultiSelect = false;
            foreach (string column in new[] { "Storage System", "User", "Version", "Array Guid", "Status" })
            {
                lvStorageSystems.Columns.Add(column, 100);
            }
            labelStatus.SetBounds(12, 262, 500, 30);
            Controls.Add(lvStorageSystems);
            Controls.Add(labelStatus);
            AddButton("Add", 12, (s, e) => ModifyStorageSystem(TListboxOperation.Add, null));
            AddButton("Edit", 44, (s, e) => ModifySelected(TListboxOperation.Edit));
            AddButton("Remove", 76, (s, e) => ModifySelected(TListboxOperation.Remove));
            AddButton("Validate", 108, (s, e) => UpgradeHostConfiguration());
            AddButton("Close", 262, (s, e) => Close());
            Shown += (s, e) =>
            {
                if ("ValidateHostConfiguration" == m_eventType)
                {
                    UpgradeHostConfiguration();
                }
            };
        }

        private void AddButton(string text, int top, EventHandler click)
        {
            Button button = new Button { Text = text, Name = "button" + text };
            button.SetBounds(524, top, 84, 26);
            button.Click += click;
            Controls.Add(button);
        }

        private void LoadStorageSystems()
        {
            lvStorageSystems.Items.Clear();
            // A new HostConfiguration is read on each load so that changes saved by the modify
            // dialog or by the upgrade appear.
            foreach (StorageSystemSetting setting in new HostConfiguration().GetStorageSystemSettings(new string[] { ".*" }))
            {
                if (setting.IsFailed())
                {
                    continue;
                }
                string status;
                ListViewItem item = new ListViewItem(setting.StorageSystemDescription);
                item.SubItems.Add(setting.Credentials.UserName);
                item.SubItems.Add(setting.Version);
                item.SubItems.Add(setting.ArrayGuid);
                // A connection with no recorded error shows "OK", including one that has never
                // been validated.
                item.SubItems.Add(m_connectionStatus.TryGetValue(setting.StorageSystemDescription, out status) ? status : "OK");
                item.Tag = setting;
                lvStorageSystems.Items.Add(item);
                // The check by description keeps a single entry per connection across repeated
                // loads.
                if (!m_attemptedSettings.Exists(s => s.StorageSystemDescription == setting.StorageSystemDescription))
                {
                    m_attemptedSettings.Add(setting);
                }
            }
        }

        private void ModifySelected(TListboxOperation operation)
        {
            ListViewItem selected;
            // Edit and Remove act only when GetSelectedItem reports a selection.
            if (TGuiHelper.GetSelectedItem(out selected, lvStorageSystems, "storage system"))
            {
                ModifyStorageSystem(operation, (StorageSystemSetting)selected.Tag);
            }
        }

        private void ModifyStorageSystem(TListboxOperation operation, StorageSystemSetting setting)
        {
            // Add reaches this with a null setting; Edit and Remove pass the selected row's
            // setting from its Tag.
            using (ModifyStorageSystemConnectionDialog dialog = new ModifyStorageSystemConnectionDialog(m_eventType, m_stateSaver, m_context, setting, operation, m_attemptedSettings, m_connectionStatus))
            {
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    LoadStorageSystems();
                }
            }
        }

        /// <summary>
        /// Verifies the stored connections that lack their array's details against their arrays
        /// and stores what the arrays report; a connection that fails keeps its error as status.
        /// </summary>
        private void UpgradeHostConfiguration()
        {
            HostConfigurationUpgradeProgress progress = new HostConfigurationUpgradeProgress(true, HostConfiguration.UPGRADE_ENTRIES);
            using (UpgradeHostConfigurationProgressDialog dialog = new UpgradeHostConfigurationProgressDialog(new HostConfiguration(), progress))
            {
                // The dialog is modal, so the upgrade results are read only after it closes.
                dialog.ShowDialog(this);
            }
            // Each failed connection's error is stored under its description; it shows as the
            // Status column in the reload below.
            foreach (StorageSystemSetting failed in progress.GetErrors(true))
            {
                m_connectionStatus[failed.StorageSystemDescription] = failed.m_exception.Message;
            }
            labelStatus.Text = progress.GetLastStatus().Message;
            LoadStorageSystems();
        }
    }
}
