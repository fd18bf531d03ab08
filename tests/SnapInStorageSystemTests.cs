/*
 * Runs the storage system cmdlets of two PowerShell snap-ins against the array stub. It checks
 * what they print and what they leave in the registry under SOFTWARE\Mivenor\StorageSystems, which
 * is wiped before and after each test. The input strings passed to PowerShell.Run supply the
 * answers to prompts and passwords. Further tests call StorageSystemFactory, its clients and the
 * name checks directly.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// Same xUnit collection as GuiTests, so these never run in parallel with them.
    /// </summary>
    [Collection("array")]
    public class SnapInStorageSystemTests : IDisposable
    {
        const string Snapin = "Mivenor.Dp.Powershell.Snapin.dll";
        const string DpsSnapin = "Dps.Client.Powershell.Snapin.dll";
        const string SystemsKey = @"SOFTWARE\Mivenor\StorageSystems";

        public SnapInStorageSystemTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        static string[] Stored()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SystemsKey))
            {
                // One subkey per stored address; a missing key counts as nothing stored.
                return null == key ? new string[0] : key.GetSubKeyNames();
            }
        }

        [Fact]
        public void AddVerifiesAgainstTheArrayAndStoresTheSettingEncrypted()
        {
            // Y confirms the prompt; the output shows the versions and the GUID the array stub
            // reported.
            string output = PowerShell.Run(Snapin, "Add-TdpStorageSystem 127.0.0.1 -Username admin -Password array-secret", "Y\n");
            Assert.Contains("Version              : v1,v2", output);
            Assert.Contains("ArrayGuid            : " + ArrayStub.Guid, output);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SystemsKey + @"\127.0.0.1"))
            {
                Assert.Equal("admin", key.GetValue("UserName"));
                Assert.NotEqual("array-secret", key.GetValue("Password"));
                // Decrypt20 recovers the exact password from the stored value.
                Assert.Equal("array-secret", new EncryptPassword().Decrypt20((string)key.GetValue("Password")));
            }

            // With -Credential the password is read from input. -ArrayWideConnection stores the
            // setting under the array's own name, array1.example, instead of localhost.
            output = PowerShell.Run(Snapin, "Add-TdpStorageSystem localhost -Credential admin -ArrayWideConnection -Confirm:$false", "array-secret\n");
            Assert.Contains("StorageSystemAddress : array1.example", output);
            Assert.Equal(new[] { "127.0.0.1", "array1.example" }, Stored());
        }

        [Fact]
        public void AddRefusesAWrongPasswordWithTheArrayErrorAndABadAddressBeforeStoring()
        {
            // Two answers are given for the prompts; after the array refuses the password, nothing
            // is stored.
            string output = PowerShell.Run(Snapin, "Add-TdpStorageSystem localhost -Username admin -Password wrong", "Y\nN\n");
            Assert.Contains("could not be used to connect", output);
            Assert.Contains("Authentication failed, invalid user name or password", output);
            Assert.Empty(Stored());

            // bad_name! fails name validation even with -Force, before any connection is made.
            output = PowerShell.Run(Snapin, "Add-TdpStorageSystem bad_name! -Username admin -Password x -Force");
            Assert.Contains("must be a valid IPV4 or DNS or COMPUTER name", output);
            Assert.Empty(Stored());

            // my_array passes name validation, so here the failure comes from connecting instead.
            output = PowerShell.Run(Snapin, "Add-TdpStorageSystem my_array -Username admin -Password x", "Y\nN\n");
            Assert.DoesNotContain("must be a valid", output);
            Assert.Contains("could not be used to connect", output);
        }

        [Fact]
        public void DefaultSettingReadsBackAsTheDefault()
        {
            PowerShell.Run(Snapin, "Add-TdpStorageSystem 127.0.0.1 -Username admin -Password array-secret -DefaultSetting -Force");
            string output = PowerShell.Run(Snapin, "Get-TdpStorageSystem -DefaultSetting");
            Assert.Contains("StorageSystemAddress : Default System Settings", output);
            Assert.Contains("DefaultSetting       : True", output);
            Assert.Equal("Default System Settings", new HostConfiguration().MatchStorageSystemAddress("10.9.9.9", HostConfiguration.TVALUE_UNSUPPORTED).StorageSystemDescription);
        }

        [Fact]
        public void GetPrintsByNamePatternOrAll()
        {
            PowerShell.Run(Snapin, "Add-TdpStorageSystem 127.0.0.1 -Username admin -Password array-secret -Force");
            PowerShell.Run(Snapin, "Add-TdpStorageSystem array1.example -Username admin -Password array-secret -Force");
            Assert.Equal(2, Count(PowerShell.Run(Snapin, "Get-TdpStorageSystem")));
            Assert.Equal(1, Count(PowerShell.Run(Snapin, "Get-TdpStorageSystem -Name array1.example")));
            // A regular expression: array.* matches array1.example but not 127.0.0.1.
            Assert.Equal(1, Count(PowerShell.Run(Snapin, "Get-TdpStorageSystem array.*")));
            Assert.Contains("Unable to find the storage system 'nosuch'", PowerShell.Run(Snapin, "Get-TdpStorageSystem nosuch"));
        }

        [Fact]
        public void RemoveAsksFirstUnlessForcedAndPassesThru()
        {
            PowerShell.Run(Snapin, "Add-TdpStorageSystem 127.0.0.1 -Username admin -Password array-secret -Force");
            PowerShell.Run(Snapin, "Add-TdpStorageSystem localhost -Username admin -Password array-secret -Force");

            // Answering N reports a failed confirmation and removes nothing.
            Assert.Contains("Failed to confirm", PowerShell.Run(Snapin, "Remove-TdpStorageSystem 127.0.0.1", "N\n"));
            Assert.Equal(2, Stored().Length);
            Assert.Contains("What if:", PowerShell.Run(Snapin, "Remove-TdpStorageSystem 127.0.0.1 -WhatIf"));
            // -WhatIf wins over -Force: only the preview is printed, and both settings stay.
            Assert.Contains("What if:", PowerShell.Run(Snapin, "Remove-TdpStorageSystem 127.0.0.1 -Force -WhatIf"));
            Assert.Equal(2, Stored().Length);

            // -PassThru prints the removed setting as one object; without it the removal prints
            // none.
            Assert.Equal(1, Count(PowerShell.Run(Snapin, "Remove-TdpStorageSystem 127.0.0.1 -PassThru", "Y\n")));
            Assert.Equal(0, Count(PowerShell.Run(Snapin, "Remove-TdpStorageSystem localhost -Confirm:$false")));
            Assert.Empty(Stored());
        }

        [Fact]
        public void DpsSnapInIdpsCmdletsAddGetAndRemove()
        {
            Assert.Contains("ArrayGuid            : " + ArrayStub.Guid, PowerShell.Run(DpsSnapin, "Add-IdpsStorageSystem 127.0.0.1 -Username admin -Password array-secret", "Y\n"));
            Assert.Equal(1, Count(PowerShell.Run(DpsSnapin, "Get-IdpsStorageSystem 127.0.0.1")));
            // The Tdp cmdlet of the same snap-in sees the setting added through
            // Add-IdpsStorageSystem, so both cmdlet families share storage.
            Assert.Equal(1, Count(PowerShell.Run(DpsSnapin, "Get-TdpStorageSystem")));
            Assert.Contains("What if:", PowerShell.Run(DpsSnapin, "Remove-IdpsStorageSystem 127.0.0.1 -Force -WhatIf"));
            Assert.Single(Stored());
            Assert.Equal(1, Count(PowerShell.Run(DpsSnapin, "Remove-IdpsStorageSystem 127.0.0.1 -Force -PassThru")));
            Assert.Empty(Stored());
        }

        [Fact]
        public void FactoryPicksTheClientOfTheStoredVersion()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting>
            {
                new StorageSystemSetting(false, "array2.example", new NetworkCredential("a", "b"), "g2", "", "v1,v2"),
                new StorageSystemSetting(false, "array3.example", new NetworkCredential("a", "b"), "g3", "", "v1"),
            };
            new HostConfiguration().SetStorageSystemSettings(ref settings);
            // The stored version decides the client: v1,v2 gives StorageSystemV2 and v1 gives
            // StorageSystemV1. A name with no stored setting also gets StorageSystemV1.
            Assert.Equal("StorageSystemV2", new StorageSystemFactory().Create("array2.example", "").GetType().Name);
            Assert.Equal("StorageSystemV1", new StorageSystemFactory().Create("array3.example", "").GetType().Name);
            Assert.Equal("StorageSystemV1", new StorageSystemFactory().Create("new.example", "").GetType().Name);
        }

        [Fact]
        public void ArrayErrorsAndConnectionFailuresAreTold()
        {
            IStorageSystem storage = new StorageSystemFactory().Create("localhost", "");
            StorageSystemSetting wrong = new StorageSystemSetting(false, "localhost", new NetworkCredential("admin", "wrong"), "", "", "");
            ZebiSystemException refused = Assert.Throws<ZebiSystemException>(() => storage.VerifyConnection(wrong));
            // The array's error code travels in m_zebiException.
            Assert.Equal("EZEBI_AUTH_FAILED", refused.m_zebiException.code);

            // The .invalid top-level domain is reserved and never resolves, so the connection
            // itself fails; the failure arrives as the inner TdpsHttpConnectionException.
            IStorageSystem nowhere = new StorageSystemFactory().Create("nosuch.invalid", "");
            Exception unreachable = Assert.Throws<ZebiSystemException>(() => nowhere.ListSupportedApiVersions(wrong));
            Assert.IsType<TdpsHttpConnectionException>(unreachable.InnerException);
        }

        [Fact]
        public void AddressesMatchExactlyOrAsPatterns()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { new StorageSystemSetting(false, "array10.example", new NetworkCredential("a", "b"), "g10", "", "v1") };
            HostConfiguration config = new HostConfiguration();
            config.SetStorageSystemSettings(ref settings);
            // Matching is case-insensitive and by pattern, not only by whole names: ARRAY1 matches
            // array10.example, and .* matches anything.
            foreach (string match in new[] { "array10.example", "ARRAY1", ".*" })
            {
                Assert.True(config.DoesStorageSystemSettingsExist(new[] { match }), match);
            }
            // array2 does not match, and [ is not a valid pattern, yet it yields false instead of
            // throwing.
            foreach (string other in new[] { "array2", "[" })
            {
                Assert.False(config.DoesStorageSystemSettingsExist(new[] { other }), other);
            }
            // The marker name _:defaultstoragesystem:_ counts as valid, while 1.2.3 is rejected.
            Assert.True(ValidateName.IsStorageSystemNameValid("_:defaultstoragesystem:_"));
            Assert.False(ValidateName.IsStorageSystemNameValid("1.2.3"));
        }

        static int Count(string output)
        {
            // Counts the address lines, one per printed setting: output with two settings splits
            // into three pieces, giving a count of two.
            return output.Split(new[] { "StorageSystemAddress : " }, StringSplitOptions.None).Length - 1;
        }
    }
}
