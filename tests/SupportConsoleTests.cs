/*
 * Drives the support tool's command-line entry point through ProgramRunner, which invokes the
 * assembly's Main with the given arguments and empty typed input and returns everything printed.
 * The tests cover several areas: the version report, the cluster-resource listing built from the
 * HKLM Cluster key, help and parse-error messages, and how SupportCmdLine.ParseCmd settles on one
 * operation when several switches are given.
 */
using System;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    public class SupportConsoleTests
    {
        /// <summary>
        /// Every console test here runs with no typed input, so any prompt reached would read end
        /// of input.
        /// </summary>
        static string Console(params string[] args)
        {
            return ProgramRunner.Run(typeof(SupportCmdLine).Assembly, "", args);
        }

        [Fact]
        public void VersionPrintsTheFileVersionDetails()
        {
            // Both -version and its short form -v take a file path; the program's own assembly
            // supplies a file that has a version resource.
            string output = Console("-version", typeof(SupportCmdLine).Assembly.Location);
            Assert.Contains("FileVersion:      7.10.0.0", output);
            Assert.Contains("Unable to read the version information of file: /no/such.dll", Console("-v", "/no/such.dll"));
        }

        [Fact]
        public void ClusterResourcesPrintsWhatTheClusterServiceRecords()
        {
            // Deleting first gives the first call a machine with no Cluster key; the false
            // argument keeps the delete from throwing when the key is already absent.
            Registry.LocalMachine.DeleteSubKeyTree("Cluster", false);
            Assert.Contains("not a cluster node", Console("-clusterResources"));

            // Each subkey of Cluster\Resources is one resource, printed under its key name; the
            // four values cover string, multi-string and binary kinds.
            using (RegistryKey resource = Registry.LocalMachine.CreateSubKey(@"Cluster\Resources\4f1b2c3d-0000-4000-8000-000000000001"))
            {
                resource.SetValue("Name", "Cluster Disk 1");
                resource.SetValue("Type", "Physical Disk");
                resource.SetValue("PossibleOwners", new[] { "node1", "node2" });
                resource.SetValue("Signature", new byte[] { 0x0a, 0xff });
            }
            try
            {
                string output = Console("-c");
                Assert.Contains("Resource: 4f1b2c3d-0000-4000-8000-000000000001", output);
                Assert.Contains("Name: Cluster Disk 1", output);
                Assert.Contains("Type: Physical Disk", output);
                // Multi-string values are expected joined with a comma and a space, and binary
                // values as lowercase hex with no separators, so bytes 0x0a and 0xff give 0aff.
                Assert.Contains("PossibleOwners: node1, node2", output);
                Assert.Contains("Signature: 0aff", output);
            }
            finally
            {
                // Removed in finally so that a failed assertion does not leave the key behind for
                // later tests, which run one at a time.
                Registry.LocalMachine.DeleteSubKeyTree("Cluster", false);
            }
        }

        [Fact]
        public void HelpPrintsUsageAndBadArgumentsPrintTheParseError()
        {
            Assert.Contains("Usage:", Console("-?"));
            // Help must print without falling into the unexpected-error path, showing that slash
            // prefixes are recognised as well as dashes.
            Assert.DoesNotContain("Unexpected error", Console("/h"));
            // No arguments, an unknown switch and a bare word without a prefix each print a parse
            // error instead of failing outright.
            Assert.Contains("error:At least one parameter is required.", Console());
            Assert.Contains("error:Unknown paramter passed", Console("-x"));
            Assert.Contains("error:Missing switch or slash parameter prefix", Console("version"));
        }

        [Fact]
        public void ParseKeepsTheLastSwitchAndConsumesTheVersionPath()
        {
            // Switches match regardless of case and the last one decides the operation, while -v
            // still consumes the argument after it as imagePath.
            SupportCmdLine line = new SupportCmdLine().ParseCmd(new[] { "-v", "a.dll", "/C" });
            Assert.Equal(SupportOp.opClusterResource, line.operation);
            Assert.Equal("a.dll", line.imagePath);
            Assert.Equal(SupportOp.opVersion, new SupportCmdLine().ParseCmd(new[] { "/R", "-Version", "b.dll" }).operation);
            // A version switch with nothing after it makes ParseCmd itself throw Exception, with
            // the prefixed message checked below.
            Exception missing = Assert.Throws<Exception>(() => new SupportCmdLine().ParseCmd(new[] { "-v" }));
            Assert.Equal("Error detected parsing parameters, error:Missing file path parameter", missing.Message);
        }
    }
}
