/*
 * Exercises the reproduce flow that gathers product files, traces and environment listings into a
 * support zip, with ProductFolder as a class fixture shared by every test in
 * SupportReproduceTests. The fixture builds a temporary product tree and points the service
 * entry's ImagePath into it, so the tool locates the folders from that path. Some tests feed typed
 * answers through ProgramRunner and inspect the resulting zip with 7za. Others call SupportConfig
 * helpers directly for answer reading, ticket validation, zip-name parsing and cleanup, or
 * BatchScriptAction and CommandLauncher for script runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// The product folder and service entry the installer leaves: the service image path and a
    /// folder with log, report, metadata, setup.log and scripts\7za.exe (Debian's 7za).
    /// </summary>
    public class ProductFolder : IDisposable
    {
        /// <summary>
        /// A new GUID in N format (32 hex digits, no dashes) gives each fixture instance its own
        /// folder under the temp directory.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "product-" + Guid.NewGuid().ToString("N"));

        public ProductFolder()
        {
            foreach (string folder in new[] { "log", "report", "metadata", "scripts" })
            {
                Directory.CreateDirectory(Path.Combine(Root, folder));
            }
            // Links the system 7za under the name scripts/7za.exe inside the tree; WaitForExit
            // makes sure the link exists before any test runs.
            Process.Start("ln", string.Format("-s /usr/bin/7za \"{0}/scripts/7za.exe\"", Root)).WaitForExit();
            foreach (string file in new[] { "log/agent.txt", "report/snapshots.txt", "metadata/set1.bcd", "setup.log" })
            {
                // Each file's content is its own relative path, so every file is non-empty and
                // tells which source it came from.
                File.WriteAllText(Path.Combine(Root, file), file);
            }
            // The path is quoted and followed by -service, as a service command line is; the tool
            // must strip both to reach Root.
            Registry.SetValue(SupConst.kRegKey_HklmTdpaService, "ImagePath", string.Format("\"{0}/Mivenor.Dp.Agent.Host.exe\" -service", Root));
        }

        public void Dispose()
        {
            // The recursive delete also removes the support, scripts-run and cleanup folders that
            // tests create under Root.
            Directory.Delete(Root, true);
        }

        static string SevenZip(string arguments)
        {
            // Standard output is redirected so the listing or extracted text can be returned as a
            // string.
            Process run = Process.Start(new ProcessStartInfo("7za", arguments) { RedirectStandardOutput = true, UseShellExecute = false });
            return run.StandardOutput.ReadToEnd();
        }

        /// <summary>
        /// The zip's file names; asserts that it holds the product's files and the environment listing.
        /// </summary>
        public static string AssertCollected(string zip)
        {
            // The 7za l listing shows each entry's path; the prefixes _tdpsLogs, _tdpsReports,
            // _tdpsMetadata and _installLog show which product folder each file was packed from.
            string listing = SevenZip("l \"" + zip + "\"");
            foreach (string file in new[] { "_tdpsLogs/agent.txt", "_tdpsReports/snapshots.txt", "_tdpsMetadata/set1.bcd", "_installLog/setup.log" })
            {
                Assert.Contains(file, listing);
            }
            // e -so extracts to standard output, and -r matches the host-machine output file at
            // any depth, so its text can be searched for an environment variable.
            Assert.Contains("PROCESSOR_ARCHITECTURE=AMD64", SevenZip("e -so \"" + zip + "\" *_hostMachine_*_out.txt -r"));
            return listing;
        }
    }

    public class SupportReproduceTests : IClassFixture<ProductFolder>
    {
        readonly ProductFolder product;

        public SupportReproduceTests(ProductFolder product)
        {
            this.product = product;
        }

        [Fact]
        public void ReproduceCollectsTracesAndKeepsTheZipWhenUploadIsSkipped()
        {
            // abc must be rejected as an invalid answer, asserted below, for the remaining lines
            // to line up with the later prompts; the final S skips the upload.
            string answers = "abc\n12345\nAcme Co.\nfails to snapshot\nY\nY\nY\nY\nS\n";
            string output = ProgramRunner.Run(typeof(SupportCmdLine).Assembly, answers, "-reproduce");

            Assert.Contains("Invalid answer: 'abc'", output);
            Assert.DoesNotContain("Unexpected error", output);
            // The zip name joins company tag, ticket, a time stamp, the host and the problem tag
            // with underscores, with the spaces and dot in the typed answers turned into dashes;
            // the wildcard covers the stamp and host parts.
            string[] zips = Directory.GetFiles(Path.Combine(product.Root, "support"), "Acme-Co_12345_*_fails-to-snapshot.zip");
            Assert.Single(zips);
            Assert.Contains(Path.GetFileName(zips[0]), output);
            // The support folder must end up holding only the zip: the work files that fed it are
            // removed even though the upload was skipped.
            Assert.Single(Directory.GetFileSystemEntries(Path.Combine(product.Root, "support")));

            string listing = ProductFolder.AssertCollected(zips[0]);
            Assert.Contains("_ticketSummary_", listing);
            Assert.Contains("_ModuleVersions_", listing);
            Assert.Contains("_startVssReproTracing_", listing);
            // 7za prints the archive's own path in its listing, so that path is removed before
            // checking that no zip was packed inside the zip.
            Assert.DoesNotContain(".zip", listing.Replace(zips[0], ""));
        }

        [Fact]
        public void ReproducePromptEndsOnQuit()
        {
            SupportOpContext context = new SupportOpContext();
            string answer = null;
            // The prompt reads Y, then N, then Q, and returns the long form QUIT once Q is read.
            ProgramRunner.Console("Y\nN\nQ\n", () => answer = new SupportOperationCollectLogs().PromptToStartReproducing(ref context));
            Assert.Equal("QUIT", answer);
        }

        [Fact]
        public void ReadConsoleAcceptsOnlyOfferedAnswersAndGivesTheLongForm()
        {
            // Each line feeds the calls below in order. maybe is not offered, so the first call
            // reads on and matches ' s ' as S, returning its long form SKIP. The empty line
            // matches the offered empty answer, and DIGITS accepts 42. The last call finds no
            // input left and throws.
            ProgramRunner.Console("maybe\n s \n\n42\n", () =>
            {
                Assert.Equal("SKIP", SupportConfig.ReadConsole(new[] { "YES", "Y", "SKIP", "S" }, ""));
                Assert.Equal("", SupportConfig.ReadConsole(new[] { "Q", "" }, ""));
                Assert.Equal("42", SupportConfig.ReadConsole(new[] { "Q", "DIGITS" }, ""));
                Assert.Throws<Exception>(() => SupportConfig.ReadConsole(new[] { "Y" }, ""));
            });
        }

        [Fact]
        public void TicketValidationMakesTheTagsAndRejectsBadInput()
        {
            // A ticket holding a non-digit character fails validation.
            SupportOpContext context = new SupportOpContext { supportTicket = "12a", companyName = "Acme" };
            Assert.False(SupportConfig.IsValidCustomerTicket(ref context));

            // Tags are made by turning runs of spaces, dots, parentheses, underscores and
            // punctuation into single dashes and trimming them from the ends, so snap_shot fails!
            // becomes snap-shot-fails.
            context = new SupportOpContext { supportTicket = "77", companyName = "Acme Co. (EU)", problemDescription = "snap_shot fails!" };
            Assert.True(SupportConfig.IsValidCustomerTicket(ref context));
            Assert.Equal("Acme-Co-EU", context.companyTag);
            Assert.Equal("snap-shot-fails", context.problemTag);

            // A company name made only of separators leaves an empty tag and is rejected.
            context = new SupportOpContext { supportTicket = "77", companyName = " . " };
            Assert.False(SupportConfig.IsValidCustomerTicket(ref context));

            // QUIT given as an answer throws instead of returning false, which ends the flow.
            context = new SupportOpContext { supportTicket = "77", companyName = "QUIT" };
            Assert.Throws<Exception>(() => SupportConfig.IsValidCustomerTicket(ref context));
        }

        [Fact]
        public void CompressedFileNameParsesBack()
        {
            // The path mixes / and \ separators, and only the name after the last one is parsed,
            // as company_ticket_stamp_host_problem.zip. The host part may itself hold underscores,
            // as my_host does, and the stamp is read as year, month, day, hour, minute, second and
            // milliseconds.
            SupportOpContext context = new SupportOpContext { compressedFilePath = "/x/support\\Acme-Co_12345_20240102-030405-678_my_host_disk-full.zip" };
            DateTime stamp = DateTime.MinValue;
            Assert.True(SupportConfig.ParseCompressedFile(ref context, ref stamp));
            Assert.Equal("Acme-Co", context.companyTag);
            Assert.Equal("12345", context.supportTicket);
            Assert.Equal("my_host", context.hostMachineTag);
            Assert.Equal("disk-full", context.problemTag);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, 678), stamp);
            // The parsed fields must pass the same ticket validation that typed answers go
            // through.
            Assert.True(SupportConfig.IsValidCustomerTicket(ref context, false));

            // Rejected names: one with no problem part, one whose stamp does not parse, and one
            // with the wrong extension.
            foreach (string bad in new[] { "Acme_1_20240102-030405-678_host.zip", "Acme_1_yesterday_host_x.zip", "Acme_1_20240102-030405-678_host_x.7z" })
            {
                context = new SupportOpContext { compressedFileName = bad };
                Assert.False(SupportConfig.ParseCompressedFile(ref context, ref stamp));
            }
        }

        [Fact]
        public void ScriptsTellFailuresWithoutRedirectingThemAndKeepTheirLastLines()
        {
            // Placed under the fixture's Root so that the fixture's Dispose deletes it.
            string folder = Path.Combine(product.Root, "scripts-run");
            Directory.CreateDirectory(folder);
            string captured = Path.Combine(folder, "captured.txt");
            // The first action redirects a missing command's output to a file, and the hundred
            // echo actions added next use the two-argument constructor with an empty second
            // argument.
            List<BatchScriptAction> actions = new List<BatchScriptAction> { new BatchScriptAction(string.Format("nosuchtool > \"{0}\"", captured)) };
            for (int i = 0; i < 100; i++)
            {
                actions.Add(new BatchScriptAction("echo line " + i, ""));
            }
            BatchScriptAction script = new BatchScriptAction();
            script.WriteScript(Path.Combine(folder, "run.cmd"), actions);
            ISupportProgress progress = new SupportProgressConsole();
            // RunScript returns false because of the failed command; the console progress prints
            // to the output captured here.
            string output = ProgramRunner.Console("", () => Assert.False(script.RunScript(ref progress, new CaptureTicketState())));
            // The failure is reported with its exit status and the text of the failing line.
            Assert.Contains("detected error 9009 on :nosuchtool > \"" + captured, output);
            // The captured file stays empty, since the error text reaches the run's output instead
            // of the redirect target.
            Assert.Equal("", File.ReadAllText(captured));
            // The last echo still appears, so the run's output is kept through to its final lines.
            Assert.Contains("line 99", output);

            // A launcher run again after a failed launch reports the new run alone.
            File.WriteAllText(Path.Combine(folder, "ok.cmd"), "echo ok\r\n");
            // One launcher is reused so the second call shows that a failed first launch does not
            // spoil the next result.
            CommandLauncher launcher = new CommandLauncher();
            ProgramRunner.Console("\n", () =>
            {
                Assert.False(launcher.RunBatch(ref progress, Path.Combine(folder, "missing", "ok.cmd"), "missing"));
                Assert.True(launcher.RunBatch(ref progress, Path.Combine(folder, "ok.cmd"), "ok"));
            });
        }

        [Fact]
        public void CleanupKeepsTheZip()
        {
            // Cleanup must remove the work folder and the script file while leaving the file whose
            // name parses as a support zip.
            string folder = Path.Combine(product.Root, "cleanup");
            Directory.CreateDirectory(Path.Combine(folder, "host_installLog"));
            File.WriteAllText(Path.Combine(folder, "host_ticketSummary.cmd"), "echo");
            File.WriteAllText(Path.Combine(folder, "Acme_1_20240102-030405-678_host_x.zip"), "zip");
            SupportOpContext context = new SupportOpContext();
            SupportConfig.CleanupDirectory(ref context, folder, false);
            Assert.Equal(new[] { Path.Combine(folder, "Acme_1_20240102-030405-678_host_x.zip") }, Directory.GetFileSystemEntries(folder));
        }
    }
}
