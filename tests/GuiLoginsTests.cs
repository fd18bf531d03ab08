/*
 * Runs the SQL Server login dialogs and the instance enumeration against a Python SQL Server stub
 * and a registry laid out as SQL Server setup would leave it. The class fixture starts the stub
 * once for the whole class. Each test's constructor clears the SQL Server and Mivenor registry
 * trees and registers a default instance, so every test starts from the same state and leaves none
 * behind. GUI steps go through Gui.Drive, which answers message boxes and gives each named dialog
 * its action in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DraleLin;
using Mivenor.Dp.Install;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// The SQL Server stand-in on 127.0.0.1:1433 with one SQL Server login, sa.
    /// </summary>
    public class SqlServerStub : IDisposable
    {
        /// <summary>
        /// Started as a field initialiser, so it runs before the constructor body. The stub listens
        /// on port 1433 and accepts only login sa with password Secret1!, which the tests type.
        /// </summary>
        readonly Process server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}/stubs/sqlserver/sqlserver.py\" --port 1433 --login sa:Secret1!", ArrayStub.Root)) { UseShellExecute = false });

        public SqlServerStub()
        {
            // Gives the stub process time to open its port; nothing else checks that it is ready.
            Thread.Sleep(1000);
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    public class GuiLoginsTests : IClassFixture<SqlServerStub>, IDisposable
    {
        const string SqlServer = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Microsoft SQL Server";

        public GuiLoginsTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Microsoft SQL Server", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            // Default instance with version 13 and cluster name localhost; the enumeration test
            // expects it to appear as plain localhost.
            Instance("MSSQLSERVER", "MSSQL13.MSSQLSERVER", "13.0.1601.5", "localhost");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Microsoft SQL Server", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        /// <summary>
        /// An instance as SQL Server setup records it; a clustered one names its virtual server.
        /// </summary>
        static void Instance(string name, string id, string version, string cluster)
        {
            Registry.SetValue(SqlServer + @"\Instance Names\SQL", name, id);
            Registry.SetValue(SqlServer + @"\" + id + @"\Setup", "Version", version);
            // A null cluster leaves out the Cluster key, which makes the instance standalone; the
            // enumeration test relies on this to exclude LOCAL.
            if (null != cluster)
            {
                Registry.SetValue(SqlServer + @"\" + id + @"\Cluster", "ClusterName", cluster);
            }
        }

        static Action<Form> Login(string password)
        {
            // Fills the login dialog for sa on localhost with the same password in both boxes and
            // presses OK; the server and user go in as combo box text.
            return form =>
            {
                Gui.Set(form, "cboxServerName", "localhost");
                ((ComboBox)Gui.Get(form, "cboxAuthentication")).Text = "SQL Server Authentication";
                Gui.Set(form, "cboxUserName", "sa");
                Gui.Set(form, "txtboxPassword", password);
                Gui.Set(form, "txtboxPasswordConfirm", password);
                Gui.Click(form, "btnOkLogin");
            };
        }

        static Action<Form> Select(string button)
        {
            return form =>
            {
                // Takes the first row, so the list must already hold a login; the test adds
                // exactly one before using this.
                ListView list = (ListView)Gui.Get(form, "lvConfiguredApplicationLogins");
                list.Items[0].Selected = true;
                Gui.Click(form, button);
            };
        }

        [Fact]
        public void LoginsListAddsEditsAndRemovesASqlServerLogin()
        {
            List<string> stored = null;
            // Steps run in this order: add, a wrong password whose error keeps the login dialog
            // open for a second try, the right password, edit, remove, close. Gui.Drive answers
            // the removal question with Yes.
            List<string> messages = Gui.Drive(() => Gui.Call(new ConfigureTdpsForm(), "linkLabelConfigSqlLogin_LinkClicked"),
                ("ConfigureApplicationLoginsListDialog", form => Gui.Click(form, "buttonAddLogin")),
                ("ConfigureApplicationLoginDialog", Login("wrong")),
                ("ConfigureApplicationLoginDialog", Login("Secret1!")),
                ("ConfigureApplicationLoginsListDialog", form =>
                {
                    // Read from the stored configuration between add and edit, while the login
                    // still exists; the pattern ".*" takes every SQL Server login.
                    stored = new HostConfiguration().GetApplicationLogins(ApplicationLoginType.SqlServer, new[] { ".*" }).Select(l => l.ServerName + "|" + l.Credentials.Password + "|" + l.Authentication).ToList();
                    Select("buttonEditLogin")(form);
                }),
                ("ConfigureApplicationLoginDialog", form => Gui.Click(form, "btnOkLogin")),
                ("ConfigureApplicationLoginsListDialog", Select("buttonRemoveLogin")),
                ("ConfigureApplicationLoginsListDialog", form => Gui.Click(form, "btnCloseLoginConfig")));

            Assert.Contains(messages, m => m.Contains("Login failed for user 'sa'."));
            Assert.Contains(messages, m => m.StartsWith("Successfully added the login [SQL Server Account-sa]") && m.EndsWith("Microsoft SQL Server: localhost"));
            Assert.Contains(messages, m => m.StartsWith("Successfully modified the login"));
            Assert.Contains("Are you sure you want to remove this 'localhost' Microsoft SQL Server login?", messages);
            Assert.Equal(new[] { "localhost|Secret1!|AUTHTYPE_MSSQL" }, stored);
            // After the removal, the localhost query is still expected to give a count of one from
            // CountFailedLogins.
            Assert.Equal(1, new HostConfiguration().CountFailedLogins(new HostConfiguration().GetApplicationLogins(ApplicationLoginType.SqlServer, new[] { "localhost" })));
        }

        [Fact]
        public void OnlyClusteredSql2014AndLaterInstancesAreOffered()
        {
            // SALES is version 12 and clustered, OLD is version 11 and clustered, and LOCAL is
            // version 13 with no Cluster key. Only SALES joins the default instance in the
            // filtered list, named as cluster\instance.
            Instance("SALES", "MSSQL12.SALES", "12.0.2000.8", "sqlclu1");
            Instance("OLD", "MSSQL11.OLD", "11.0.2100.60", "sqlclu1");
            Instance("LOCAL", "MSSQL13.LOCAL", "13.0.1601.5", null);
            Assert.Equal(new[] { "localhost", @"sqlclu1\SALES" }, TApplicationMsSql.EnumerateSqlInstanceNames(false, false).OrderBy(n => n));
            // With both flags set, the expected count is four.
            Assert.Equal(5 - 1, TApplicationMsSql.EnumerateSqlInstanceNames(true, true).Count);
            Assert.True(ConfigureApplicationLoginsListDialog.IsMsSqlLoginConfigurationNeeded());

            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Microsoft SQL Server", false);
            // With no SQL Server key at all, enumeration throws instead of returning an empty
            // list, yet IsMsSqlLoginConfigurationNeeded then reports false instead of failing.
            Assert.Throws<System.Data.VersionNotFoundException>(() => TApplicationMsSql.EnumerateSqlInstanceNames(false, false));
            Assert.False(ConfigureApplicationLoginsListDialog.IsMsSqlLoginConfigurationNeeded());
        }
    }
}
