/*
 * Checks HostConfiguration's storage system settings against the real registry under
 * SOFTWARE\Mivenor, which is deleted before and after each test. The tests cover saving, encrypted
 * passwords, lookup by address, by GUID or through the default, removal, and rejection of bad
 * names.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    public class HostConfigurationTests : IDisposable
    {
        readonly HostConfiguration config = new HostConfiguration();

        public HostConfigurationTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        /// <summary>
        /// Every setting has user admin, GUID guid-&lt;name&gt;, the name as description and
        /// versions v1,v2, so only the name, the password and the default flag vary.
        /// </summary>
        static StorageSystemSetting Setting(string name, string password, bool isDefault = false)
        {
            return new StorageSystemSetting(isDefault, name, new NetworkCredential("admin", password), "guid-" + name, name, "v1,v2");
        }

        [Fact]
        public void SettingsRoundTripThroughTheRegistryWithTheirPasswordEncrypted()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { Setting("array1.example", "secret1"), Setting("10.0.0.2", "secret2") };
            Assert.True(config.SetStorageSystemSettings(ref settings));

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mivenor\StorageSystems\array1.example"))
            {
                // The registry must not hold the plain password, yet MatchStorageSystemAddress
                // returns it decrypted.
                Assert.NotEqual("secret1", (string)key.GetValue("Password"));
                Assert.Equal("admin", key.GetValue("UserName"));
            }

            StorageSystemSetting found = config.MatchStorageSystemAddress("array1.example", HostConfiguration.TVALUE_UNSUPPORTED);
            Assert.Equal("secret1", found.Credentials.Password);
            Assert.Equal("v1,v2", found.Version);
            // The name nomatch finds nothing, so the second argument is matched as a GUID and
            // finds the second setting.
            Assert.Equal("guid-10.0.0.2", config.MatchStorageSystemAddress("nomatch", "guid-10.0.0.2").ArrayGuid);
            Assert.Equal(2, config.GetStorageSystemSettings(new[] { ".*" }).Count);

            // Removal returns the removed settings with their passwords still decrypted and leaves
            // the other setting in place.
            List<StorageSystemSetting> removed = config.RemoveStorageSystemSettings(new[] { "array1.example" });
            Assert.Single(removed);
            Assert.Equal("secret1", removed[0].Credentials.Password);
            Assert.False(config.DoesStorageSystemSettingsExist(new[] { "array1.example" }));
            Assert.True(config.DoesStorageSystemSettingsExist(new[] { "10.0.0.2" }));
        }

        [Fact]
        public void UnknownAddressFallsBackToTheDefaultSettingOrFails()
        {
            // With nothing stored, the lookup throws a plain Exception whose inner exception is
            // KeyNotFoundException.
            Exception none = Assert.Throws<Exception>(() => config.MatchStorageSystemAddress("array9", HostConfiguration.TVALUE_UNSUPPORTED));
            Assert.IsType<KeyNotFoundException>(none.InnerException);

            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { Setting("Default System Settings", "fallback", true) };
            Assert.True(config.SetStorageSystemSettings(ref settings));
            // Once a default setting named Default System Settings exists, an unknown address gets
            // that setting instead of an error.
            StorageSystemSetting found = config.MatchStorageSystemAddress("array9", HostConfiguration.TVALUE_UNSUPPORTED);
            Assert.True(found.IsDefaultStorageSystem() || StorageSystemSetting.IsDefaultSetting(found.StorageSystemName));
            Assert.Equal("fallback", found.Credentials.Password);
        }

        [Fact]
        public void AnAddressWithinAnotherIsSavedAndFoundOnItsOwn()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting>();
            for (int i = 50; i < 60; i++)
            {
                settings.Add(Setting("10.0.0." + i, "secret" + i));
            }
            Assert.True(config.SetStorageSystemSettings(ref settings));
            settings = new List<StorageSystemSetting> { Setting("10.0.0.5", "secret5") };
            Assert.True(config.SetStorageSystemSettings(ref settings));
            Assert.Equal("secret5", config.MatchStorageSystemAddress("10.0.0.5", HostConfiguration.TVALUE_UNSUPPORTED).Credentials.Password);
        }

        [Fact]
        public void TextBeyondAsciiKeepsItsCharacters()
        {
            // Non-ASCII text stays as UTF-8 characters in the JSON instead of being escaped:
            // Zürich is serialised as written.
            Assert.Equal("[\"Zürich\",\"b\",\"c\",[]]", System.Text.Encoding.UTF8.GetString(new JsonSerializer().SerializeCallBytes("Zürich", "b", "c", new string[0])));
            // The secure password round-trips non-ASCII characters unchanged.
            Assert.Equal("pässwörd", new NetworkCredential("", Setting("array1.example", "pässwörd").GetPasswordSecure()).Password);
        }

        [Fact]
        public void AnInvalidAddressIsNotSaved()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { Setting("bad name!", "x"), Setting("300.1.2.3", "x") };
            Assert.False(config.SetStorageSystemSettings(ref settings));
            Assert.Contains("must be a valid IPV4 or DNS or COMPUTER name", settings[0].m_exception.Message);
            Assert.NotNull(settings[1].m_exception);
            // Nothing usable reaches the registry: any setting read back is marked failed.
            Assert.Equal(0, config.GetStorageSystemSettings(new[] { ".*" }).FindAll(s => !s.IsFailed()).Count);
        }
    }
}
