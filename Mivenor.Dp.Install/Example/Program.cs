/*
 * Runs the installer's configuration dialogs as a standalone program. The command-line install
 * parameters become an InstallContext, and one shared state dictionary goes to each dialog in
 * turn. The SQL Server login dialog opens only when it is needed, the storage connections dialog
 * always opens, and the exit code is 0 only when the final message returns OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Windows.Forms;
using DraleLin;

namespace Mivenor.Dp.Install
{
    /// <summary>
    /// The installer's part, for the installer dialogs: the product's installer (not in these
    /// files) runs this at its configuration step. Arguments are the install parameters, such as
    /// /unattended=true.
    /// </summary>
    static class InstallerDialogsExample
    {
        [STAThread]
        static int Main(string[] args)
        {
            InstallContext context = new InstallContext(null, args);
            // This is created as a Dictionary<string, string> so that the cast for the login
            // dialog succeeds. The same dictionary then goes to the connections dialog.
            IDictionary stateSaver = new Dictionary<string, string>();
            InstContext install = new InstContext(stateSaver, context);
            Notify.m_unattended = install.HasValueEqual("unattended", "true");
            install.DumpStateContext();

            if (ConfigureApplicationLoginsListDialog.IsMsSqlLoginConfigurationNeeded())
            {
                using (ConfigureApplicationLoginsListDialog logins = new ConfigureApplicationLoginsListDialog(ApplicationLoginType.SqlServer, "install", (Dictionary<string, string>)stateSaver, context))
                {
                    logins.ShowDialog();
                }
            }

            using (ConnectStorageSystemsDialog connections = new ConnectStorageSystemsDialog("install", stateSaver, context))
            {
                connections.ShowDialog();
            }

            DialogResult done = Notify.Message("Data Protection Services are configured.", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            return DialogResult.OK == done ? 0 : 1;
        }
    }
}
