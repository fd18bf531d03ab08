/*
 * Checks the update cmdlets and the tester program against the array process run by the array
 * collection fixture, which every test here shares one at a time. The constructor gives each test
 * a fresh install folder and registry state: an uninstall entry whose InstallLocation holds a copy
 * of the signer certificate, the service port value, and one storage-system connection. Cmdlets
 * run in-process through PowerShell.Run, or as a separate host through RunProcess when the cmdlet
 * ends the session, in which case the registry keys it reads are flushed first. Dispose removes
 * the registry tree, restores PROCESSOR_ARCHITECTURE and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// The installed product as the installer leaves it: InstallLocation with Scripts\TdpaService.pfx
    /// and the service's settings key; and one array connection to the stand-in array.
    /// </summary>
    [Collection("array")]
    public class UpdaterTests : IDisposable
    {
        const string Snapin = "Mivenor.Dp.Powershell.Snapin.dll";
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{8A7DA592-7CF5-4B0B-AA4A-86EB99BD08E5}";
        /// <summary>
        /// The trailing slash lets the paths below be built by plain concatenation.
        /// </summary>
        readonly string install = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N")) + "/";

        public UpdaterTests()
        {
            // Clearing first, without throwing when absent, keeps connections added by an earlier
            // test from leaking into this one.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            Directory.CreateDirectory(install + "Scripts");
            // The copied certificate belongs to the signer of the update images, so those images
            // pass verification until a test replaces it.
            File.Copy(Path.Combine(ArrayStub.Images, "TdpaService.pfx"), install + "Scripts/TdpaService.pfx");
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + Uninstall, "InstallLocation", install);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Mivenor\MivenorDataProtectionAgent", "TDPA_PORT", "8743");
            Connect("127.0.0.1");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            // Restores the architecture that FindReportsOnlyANewerVersion changes to x86.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "AMD64");
            Directory.Delete(install, true);
        }

        static void Connect(string address)
        {
            // The connection is written through the product's own HostConfiguration, so the
            // cmdlets read it as a stored storage system.
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { new StorageSystemSetting(false, address, new NetworkCredential(ArrayStub.User, ArrayStub.Password), ArrayStub.Guid, "", "v1,v2") };
            new HostConfiguration().SetStorageSystemSettings(ref settings);
        }

        [Fact]
        public void GetVersionPrintsTheInstalledVersion()
        {
            Assert.Contains("Current Mivenor Data Protection Service version : 7.10.0.0", PowerShell.Run(Snapin, "Get-TdpsVersion"));
            // Both snap-ins must report the same installed version.
            Assert.Contains("7.10.0.0", PowerShell.Run("Dps.Client.Powershell.Snapin.dll", "Get-IdpsVersion"));
        }

        [Fact]
        public void FindReportsOnlyANewerVersion()
        {
            Assert.Contains("Update version : 7.11.0.0", PowerShell.Run(Snapin, "Find-TdpsUpdate"));
            // With PROCESSOR_ARCHITECTURE set to x86 the other snap-in reports no update, though
            // the x64 run above found one.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "x86");
            Assert.Contains("No updates are available", PowerShell.Run("Dps.Client.Powershell.Snapin.dll", "Find-IdpsUpdate"));
        }

        [Fact]
        public void InstallDownloadsVerifiesAndStartsTheSetup()
        {
            // The answers are y to confirm, then an empty line; the listed keys are flushed so the
            // separate process can read the connection, the service settings and InstallLocation.
            string output = PowerShell.RunProcess(Snapin, "Install-TdpsUpdate", "y\n\n", @"SOFTWARE\Mivenor\StorageSystems\127.0.0.1", @"SOFTWARE\Mivenor\MivenorDataProtectionAgent", Uninstall);
            Assert.Contains("Verification succeeded.", output);
            Assert.True(File.Exists(install + "upgrade.iss"));
            string arguments = install + "setup-arguments.txt";
            // The setup is started without waiting, so the arguments file it writes is polled for
            // up to 50 × 200 ms, which is 10 seconds.
            for (int i = 0; i < 50 && !File.Exists(arguments); i++)
            {
                Thread.Sleep(200);
            }
            // The setup is expected to run with /S and with both its log and its response file
            // inside InstallLocation.
            Assert.Equal(string.Format("/S /verbose{0}setup.log /f1{0}upgrade.iss", install), File.ReadAllText(arguments).Trim());
            // The Mono registry's on-disk values for the service settings key must now hold a PID
            // value.
            Assert.Contains("\"PID\"", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine/software/mivenor/mivenordataprotectionagent/values.xml")));

            // With the service settings key gone, the same install reports that the update failed
            // to start.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor\MivenorDataProtectionAgent");
            Assert.Contains("Failed to start the update.", PowerShell.RunProcess(Snapin, "Install-TdpsUpdate", "y\n\n", @"SOFTWARE\Mivenor\StorageSystems\127.0.0.1", Uninstall));
        }

        [Fact]
        public void InstallStopsOnWhatIfANoAChangedImageOrAnotherSigner()
        {
            // With -WhatIf the cmdlet only prints the action it would take on the offered version.
            Assert.Contains("What if: Performing the operation \"Install the update\" on target \"7.11.0.0\"", PowerShell.RunProcess(Snapin, "Install-TdpsUpdate -WhatIf", "y\n\n", @"SOFTWARE\Mivenor\StorageSystems\127.0.0.1", Uninstall));
            Assert.Contains("Exiting...", PowerShell.Run("Dps.Client.Powershell.Snapin.dll", "Install-IdpsUpdate", "n\n"));
            // Answering n leaves no downloaded setup in the install folder.
            Assert.False(File.Exists(install + "MivenorDataProtectionSetupx64.exe"));

            // An image whose content changed after it was signed keeps its signer's certificate.
            string image = Path.Combine(ArrayStub.Images, "images/x64/MivenorDataProtectionSetupx64.exe");
            byte[] signed = File.ReadAllBytes(image);
            byte[] changed = (byte[])signed.Clone();
            // XOR with 1 flips the lowest bit of byte 1024; the original bytes are written back in
            // finally so later tests see the signed image.
            changed[1024] ^= 1;
            File.WriteAllBytes(image, changed);
            try
            {
                Assert.Contains("Verification failed.", PowerShell.RunProcess(Snapin, "Install-TdpsUpdate", "y\n\n", @"SOFTWARE\Mivenor\StorageSystems\127.0.0.1", Uninstall));
            }
            finally
            {
                File.WriteAllBytes(image, signed);
            }

            // Replacing the expected signer certificate makes a correctly signed image fail
            // verification, and no setup is started.
            File.Copy(Path.Combine(ArrayStub.Images, "Other.pfx"), install + "Scripts/TdpaService.pfx", true);
            string output = PowerShell.Run(Snapin, "Install-TdpsUpdate", "y\n\n");
            Assert.Contains("Verification failed.", output);
            Assert.False(File.Exists(install + "setup-arguments.txt"));
            // The download trusted only a certificate the machine trusts.
            Assert.False(ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
        }

        [Fact]
        public void TesterRunsItsStepsAgainstTheArray()
        {
            // The tester's Main runs with no input and no arguments, and must leave the x64 setup
            // in InstallLocation.
            string output = ProgramRunner.Run(System.Reflection.Assembly.Load("TdpsUpdaterTester"), "");
            Assert.Contains(" System : 127.0.0.1", output);
            Assert.True(File.Exists(install + "MivenorDataProtectionSetupx64.exe"));
        }

        [Fact]
        public void AnUnreachableArrayDoesNotHideTheOthers()
        {
            // Adds a connection to a name under the .invalid domain, which does not resolve; the
            // output must still list it and also show the update from the reachable array.
            Connect("nosuch.invalid");
            string output = PowerShell.Run(Snapin, "Find-TdpsUpdate");
            Assert.Contains(" System : nosuch.invalid", output);
            Assert.Contains("Update version : 7.11.0.0", output);
        }

        [Fact]
        public void VersionsCompareByVersionAndWebApi()
        {
            // The current side supports web API v1 at version 7.10.0.0.
            TdpsUpdateVersion current = new TdpsUpdateVersion(new List<string> { "v1" }, "7.10.0.0");
            Func<string, string, TdpsUpdateVersion> offered = (version, api) => new TdpsUpdateVersion(new TDPSInstallableVersion { version = version, apiversion = api }, "array");
            // A higher version is newer, an equal one is not, and a lower one is not newer even
            // when its web API is higher.
            Assert.True(current.IsNewerTdpsVersion(offered("7.11.0.0", "v1")));
            Assert.False(current.IsNewerTdpsVersion(offered("7.10.0.0", "v1")));
            Assert.False(current.IsNewerTdpsVersion(offered("7.9.9.9", "v2")));
            // An offered API of v2 counts as newer than or equal to the current v1.
            Assert.True(current.IsNewerOrEqualWebApi(offered("7.11.0.0", "v2")));
            // The offered API is compared with the highest in the current list, so v1 fails
            // against v2 and against a list holding v1 and v2.
            Assert.False(new TdpsUpdateVersion(new List<string> { "v2" }, "7.10.0.0").IsNewerOrEqualWebApi(offered("7.11.0.0", "v1")));
            Assert.False(new TdpsUpdateVersion(new List<string> { "v1", "v2" }, "7.10.0.0").IsNewerOrEqualWebApi(offered("7.11.0.0", "v1")));
            string message;
            // A version string that does not parse makes IsValid return false, with its reason
            // written to message.
            Assert.False(offered("seven", "v1").IsValid(out message));
            // The v prefix is dropped and the rest parsed as a number, so v12 gives 12.
            Assert.Equal(12, TdpsUpdateVersion.ConvertWebApi("v12"));
        }
    }
}
