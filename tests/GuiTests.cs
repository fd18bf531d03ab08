/*
 * Drives the main form's support and configuration dialogs end to end. The tests cover collecting
 * and uploading logs, reproducing a problem, uploading a chosen zip, setting logging and the TLS
 * protocol, editing storage system connections and cancelling a configuration upgrade. Each test
 * gets a new MainForm, shown in the constructor and closed in Dispose, while the product folder
 * and the FTP server are shared class fixtures. The Mivenor registry tree is wiped before and
 * after each test. Results are checked through the FTP root, the product folder, the registry and
 * HostConfiguration, and Gui.Drive returns the message box texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DraleLin;
using Mivenor.Dp.Install;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// Shares the array collection with the snap-in tests, so xUnit runs them one at a time, never
    /// in parallel against the same registry and array stub.
    /// </summary>
    [Collection("array")]
    public class GuiTests : IClassFixture<ProductFolder>, IClassFixture<FtpServer>, IDisposable
    {
        readonly ProductFolder product;
        readonly FtpServer ftp;
        readonly MainForm main = new MainForm();

        public GuiTests(ProductFolder product, FtpServer ftp)
        {
            this.product = product;
            this.ftp = ftp;
            // Copies the host executable from the stub tree into the product folder before each
            // test, overwriting any earlier copy.
            File.Copy(ArrayStub.Root + "/bin/Mivenor.Dp.Agent.Host.exe", product.Root + "/Mivenor.Dp.Agent.Host.exe", true);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            main.Show();
        }

        public void Dispose()
        {
            main.Close();
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        string[] Uploaded(string ticket)
        {
            // Uploads are filed under the ticket rounded down to a thousand, then under the ticket
            // itself: 31001 lands in pub/31000/31001. A ticket that isn't an integer makes
            // int.Parse throw, and a missing folder gives an empty array.
            string folder = Path.Combine(ftp.Root, "pub", (int.Parse(ticket) / 1000 * 1000).ToString(), ticket);
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void CollectLogsZipsAndUploads()
        {
            // Collect and Cancel are clicked back to back in one step; the assertions that follow
            // expect the upload to be complete by the time the dialog has closed.
            Gui.Drive(() => Gui.Call(main, "linkLabelCollectLogs_LinkClicked"), ("CollectLogsForm", form =>
            {
                Gui.Set(form, "textBoxSupportTicket", "31001");
                Gui.Set(form, "textBoxCompanyName", "Acme Co.");
                Gui.Set(form, "textBoxErrorDescription", "backup fails");
                Gui.Click(form, "btnCollect");
                Gui.Click(form, "btnCancel");
            }));
            // The file name carries the company and the description with spaces turned into
            // hyphens and the period dropped: Acme Co. becomes Acme-Co and backup fails becomes
            // backup-fails. These surround the ticket and a middle part that isn't checked here.
            Assert.Single(Uploaded("31001"), f => Path.GetFileName(f).StartsWith("Acme-Co_31001_") && f.EndsWith("_backup-fails.zip"));
            ProductFolder.AssertCollected(Uploaded("31001")[0]);
            // The local support folder must be empty afterwards, so the zip does not stay there
            // after the upload.
            Assert.Empty(Directory.GetFiles(Path.Combine(product.Root, "support")));
            Assert.Equal("31001", main.lastSupportTicket);
        }

        [Fact]
        public void ReproduceTakesAGoodTicketThenTracesCollectsAndUploads()
        {
            string progress = null;
            List<string> messages = Gui.Drive(() => Gui.Call(main, "reproduceLink_LinkClicked"), ("ReproduceForm", form =>
            {
                // A non-numeric ticket is refused first. The error goes to the progress box, not
                // to a message box, and the same dialog then accepts 31002.
                Gui.Set(form, "textBoxSupportTicket", "abc");
                Gui.Set(form, "textBoxCompanyName", "Acme");
                Gui.Click(form, "btnCollect");
                Gui.Set(form, "textBoxSupportTicket", "31002");
                Gui.Click(form, "btnCollect");
                // Read before Cancel closes the form.
                progress = ((TextBox)Gui.Get(form, "textBoxProgressRepro")).Text;
                Gui.Click(form, "btnCancel");
            }));
            Assert.Contains("Invalid customer support ticket number: 'abc'", progress);
            Assert.Contains(messages, m => m.StartsWith("VSS and DPS tracing was successfully started."));
            Assert.Single(Uploaded("31002"));
        }

        [Fact]
        public void UploadSendsTheChosenZip()
        {
            // Only the file name carries ticket 31003, which decides the upload folder
            // pub/31000/31003.
            string zip = Path.Combine(product.Root, "support", "Acme_31003_20240102-030405-678_host_disk-full.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            // The upload accepts any content, as this three-byte file shows.
            File.WriteAllText(zip, "zip");
            Gui.Drive(() => Gui.Call(main, "linkUploadCompressedFile_LinkClicked"), ("UploadForm", form =>
            {
                Gui.Set(form, "textBoxUploadFile", zip);
                Gui.Click(form, "btnStartUpload");
                Gui.Click(form, "btnCancel");
            }));
            Assert.Equal(new[] { Path.GetFileName(zip) }, Uploaded("31003").Select(Path.GetFileName));
            // The uploaded file is expected to be deleted locally afterwards.
            Assert.False(File.Exists(zip));
        }

        [Fact]
        public void ConfigureSwitchesLoggingAndTheTlsProtocol()
        {
            // Logging flags of the agent service: 0 when logging is disabled, 0x7FFFFFFF when it
            // is enabled.
            const string log = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Log";
            List<string> messages = Gui.Drive(() => Gui.Call(main, "configureTdpsLink_LinkClicked"), ("ConfigureTdpsForm", form =>
            {
                ((RadioButton)Gui.Get(form, "radioBtnDisableLogging")).Checked = true;
                Gui.Set(form, "cboxSecurityProtocol", "TLS 1.2");
                Gui.Click(form, "btnOk");
                Gui.Click(form, "btnCancel");
            }));
            Assert.Contains("Successfully set Data Protection Services settings.", messages);
            Assert.Equal(0, Registry.GetValue(log, "flags", null));
            // 3072 is the value of SecurityProtocolType.Tls12, chosen through the TLS 1.2 entry.
            Assert.Equal(3072, new HostConfiguration().GetSecurityProtocol("MivenorDataProtectionAgent"));

            Gui.Drive(() => Gui.Call(main, "configureTdpsLink_LinkClicked"), ("ConfigureTdpsForm", form =>
            {
                // Reopening the dialog checks that it reads the stored disabled state back;
                // logging is then switched on again.
                Assert.True(((RadioButton)Gui.Get(form, "radioBtnDisableLogging")).Checked);
                ((RadioButton)Gui.Get(form, "radioBtnEnableLogging")).Checked = true;
                Gui.Click(form, "btnOk");
                Gui.Click(form, "btnCancel");
            }));
            Assert.Equal(0x7FFFFFFF, Registry.GetValue(log, "flags", null));
        }

        [Fact]
        public void ConnectionsDialogAddsEditsRemovesAndUpgrades()
        {
            // A localhost connection saved beforehand with only version v1, so the dialog has an
            // entry to remove.
            List<StorageSystemSetting> stored = new List<StorageSystemSetting> { new StorageSystemSetting(false, "localhost", new NetworkCredential(ArrayStub.User, ArrayStub.Password), "", "", "v1") };
            new HostConfiguration().SetStorageSystemSettings(ref stored);
            Action<Form> fill = form =>
            {
                ((RadioButton)Gui.Get(form, "rdbtnSpecific")).Checked = true;
                Gui.Set(form, "cboxStorageSystemAddress", "127.0.0.1");
                Gui.Set(form, "cboxUserName", ArrayStub.User);
                Gui.Set(form, "txboxPassword", ArrayStub.Password);
                Gui.Set(form, "txtboxPasswordConfirm", ArrayStub.Password);
                Gui.Click(form, "btnConnectOk");
            };
            // Selects the row by its text; First throws if no row has that name.
            Func<string, Action<Form>> select = name => form =>
            {
                ListView list = (ListView)Gui.Get(form, "lvStorageSystems");
                list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
            };
            List<string> messages = Gui.Drive(() => Gui.Call(new ConfigureTdpsForm(), "linkLabelUpgradeHostConfiguration_LinkClicked"),
                ("ConnectStorageSystemsDialog", form => Gui.Click(form, "buttonAdd")),
                ("ModifyStorageSystemConnectionDialog", fill),
                ("ConnectStorageSystemsDialog", form => { select("127.0.0.1")(form); Gui.Click(form, "buttonEdit"); }),
                ("ModifyStorageSystemConnectionDialog", form => Gui.Click(form, "btnConnectOk")),
                ("ConnectStorageSystemsDialog", form => { select("localhost")(form); Gui.Click(form, "buttonRemove"); }),
                ("ConnectStorageSystemsDialog", form => Gui.Click(form, "buttonClose")));
            Assert.Contains("Successfully added the storage system connection: 127.0.0.1", messages);
            Assert.Contains("Successfully edited the storage system connection: 127.0.0.1", messages);
            Assert.Contains(messages, m => m.StartsWith("Are you sure you want to remove this storage system (localhost)"));
            StorageSystemSetting added = new HostConfiguration().MatchStorageSystemAddress("127.0.0.1", HostConfiguration.TVALUE_UNSUPPORTED);
            // The added connection holds v1,v2, the versions the array stub reports, not the v1 of
            // the seeded entry.
            Assert.Equal("v1,v2", added.Version);
            Assert.False(new HostConfiguration().DoesStorageSystemSettingsExist(new[] { "localhost" }));
            // After the dialog closes, the registry records the settings version as 7.10.0.0.
            Assert.Equal("7.10.0.0", (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Mivenor", "SettingsVersion", null));
        }

        [Fact]
        public void UpgradeProgressStopsAtOnceOnCancel()
        {
            // An array that takes the connection and never answers keeps the upgrade busy.
            TcpListener silent = new TcpListener(IPAddress.Parse("127.0.0.9"), 443);
            silent.Start();
            try
            {
                List<StorageSystemSetting> stored = new List<StorageSystemSetting> { new StorageSystemSetting(false, "127.0.0.9", new NetworkCredential(ArrayStub.User, ArrayStub.Password), "", "", "v1") };
                new HostConfiguration().SetStorageSystemSettings(ref stored);
                // Runs over every upgrade entry. The progress object keeps the last status, which
                // is read after the dialog closes.
                HostConfigurationUpgradeProgress progress = new HostConfigurationUpgradeProgress(true, HostConfiguration.UPGRADE_ENTRIES);
                Stopwatch cancel = new Stopwatch();
                string status = null;
                Gui.Drive(() =>
                {
                    using (UpgradeHostConfigurationProgressDialog dialog = new UpgradeHostConfigurationProgressDialog(new HostConfiguration(), progress))
                    {
                        dialog.ShowDialog();
                    }
                    status = progress.GetLastStatus().Message;
                }, ("UpgradeHostConfigurationProgressDialog", form =>
                {
                    Button button = (Button)Gui.Get(form, "btnCancelProgress");
                    // Pumps messages until the dialog enables Cancel; the step already runs on the
                    // UI thread and must not block it.
                    while (!button.Enabled)
                    {
                        Application.DoEvents();
                    }
                    // Times only the click itself: cancelling must return within five seconds even
                    // though the array never replies.
                    cancel.Start();
                    button.PerformClick();
                    cancel.Stop();
                }));
                Assert.True(cancel.ElapsedMilliseconds < 5000, "Cancel took " + cancel.ElapsedMilliseconds + " ms");
                Assert.Equal("Upgrade was canceled.", status);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
