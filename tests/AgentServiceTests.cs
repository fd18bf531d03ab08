using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    /// <summary>
    /// A second array, with its own guid and LUN, on 127.0.0.2.
    /// </summary>
    public class SecondArray : ArrayStub
    {
        /// <summary>
        /// Both values are written into this stub's state and differ from the first array's, so a
        /// test can see which array served a LUN.
        /// </summary>
        public const string Guid = "600144f0-bbbb-4000-8000-000000000002", Lun = "3c8e22e1-6f40-4d2c-8e3f-1a2b3c4d5e6f";

        public SecondArray() : base("127.0.0.2", State())
        {
        }

        static string State()
        {
            // The file sits at a fixed temp path and is overwritten whenever the fixture is built.
            // Its state has no snapshots list, so the stub starts with none.
            string state = Path.Combine(Path.GetTempPath(), "mivenor-second-array.json");
            File.WriteAllText(state, "{\"user\":\"admin\",\"password\":\"array-secret\",\"guid\":\"" + Guid + "\",\"fqdn\":\"127.0.0.2\",\"apiVersions\":[\"v1\",\"v2\"],\"zebiApiVersion\":\"3.0\",\"luns\":[{\"guid\":\"" + Lun + "\",\"pool\":\"pool-b\"}]}");
            return state;
        }
    }

    /// <summary>
    /// Tests in this collection run one at a time.
    /// </summary>
    [Collection("array")]
    public class AgentServiceTests : IDisposable, IClassFixture<SecondArray>
    {
        /// <summary>
        /// The assertions below expect both LUNs on the first array, in pool-a.
        /// </summary>
        const string Lun1 = "113390fc-732b-1369-9b4e-b23b6be4764d", Lun2 = "2a7c11d0-5e3f-4c1b-9d2e-0f1e2d3c4b5a";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh service alongside
        /// the registry reset in the constructor.
        /// </summary>
        readonly MivenorSnapshotService service = new MivenorSnapshotService();

        public AgentServiceTests()
        {
            // The delete passes false so that a missing key is not an error. It runs first so that
            // a setting left by an earlier test cannot leak in. The single setting points at the
            // first array's address and guid and lists "v1,v2" as its API versions.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { new StorageSystemSetting(false, "127.0.0.1", new NetworkCredential(ArrayStub.User, ArrayStub.Password), ArrayStub.Guid, "", "v1,v2") };
            new HostConfiguration().SetStorageSystemSettings(ref settings);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        static string[] ArraySnapshots(string lun, string address = "127.0.0.1", string pool = "pool-a")
        {
            // This goes to the array directly rather than through the service. In the stub,
            // "vss_snap_.*" is a regex matched against the part after '@' of each snapshot of the
            // dataset.
            return new StorageSystemFactory().Create(address, null).ListSnapshots(pool + "/" + lun, "vss_snap_.*");
        }

        static string Post(string operation, string body, NetworkCredential credentials)
        {
            WebClient client = new WebClient { Credentials = credentials };
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            // The port is the TDPA_PORT that HostServesTheServiceOnTheConfiguredPort writes, so
            // this helper only works while that test's host runs.
            return client.UploadString("http://localhost:18743/MivenorDataProtectionAgent/" + operation, body);
        }

        [Fact]
        public void HostServesTheServiceOnTheConfiguredPort()
        {
            using (RegistryKey agent = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Mivenor\MivenorDataProtectionAgent"))
            {
                // The value is written before the host starts, and the test expects the host to
                // listen on exactly this port.
                agent.SetValue("TDPA_PORT", "18743");
            }
            Process host = Process.Start(new ProcessStartInfo("mono", ArrayStub.Root + "/bin/Mivenor.Dp.Agent.Host.exe") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Reading the first output line also waits until the host is listening, before any
                // request is posted.
                Assert.Contains("listening at http://localhost:18743/MivenorDataProtectionAgent/", host.StandardOutput.ReadLine());
                // The host is expected to accept this account while no UserName is set in the
                // registry.
                NetworkCredential account = new NetworkCredential("Admin", "PASSWORD_PLACEHOLDER");
                Assert.Equal("\"TestPost ONE Param hi instance count: 1\"", Post("TestPostOneParam", "\"hi\"", account));
                // A missing account and a wrong password must both give 401, not some other
                // failure.
                foreach (NetworkCredential refused in new[] { null, new NetworkCredential("Admin", "wrong") })
                {
                    WebException error = Assert.Throws<WebException>(() => Post("v0/ListSupportedAPI", "{}", refused));
                    Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)error.Response).StatusCode);
                }
                Assert.Contains("COMMAND_SUCCEED", Post("v2/ScanHba", "", account));
                Assert.Equal("[\"v1\",\"v2\"]", Post("v0/ListSupportedAPI", "{}", account));

                // The account is the service's setting: another one replaces the built-in one.
                using (RegistryKey agent = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Mivenor\MivenorDataProtectionAgent"))
                {
                    agent.SetValue("UserName", "Backup");
                    // The password is stored in encrypted form. The posts below go to the same
                    // running process, so the host is expected to pick up the new account without
                    // a restart.
                    agent.SetValue("Password", new EncryptPassword().Encrypt("rotated-1"));
                }
                Assert.Equal("[\"v1\",\"v2\"]", Post("v0/ListSupportedAPI", "{}", new NetworkCredential("Backup", "rotated-1")));
                WebException old = Assert.Throws<WebException>(() => Post("v0/ListSupportedAPI", "{}", account));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)old.Response).StatusCode);
            }
            finally
            {
                // Killing the host in finally keeps a failed assertion from leaving a host process
                // that holds the port.
                host.Kill();
            }
        }

        [Fact]
        public void CreateZebiSnapshotSnapshotsEachDatasetOnTheArray()
        {
            // The first id carries an explicit dataset path and the second carries none. Both are
            // expected to resolve to pool-a and to share a single snapshot name, which is why the
            // name from result 0 builds the path expected in result 1.
            CreateDatasetSnapshotResponse response = service.CreateZebiSnapshot(new CreateDatasetSnapshotRequest
            {
                requestIds = new[] { new ZebiStorageId(Lun1, ZebiIdType.ZEBI_ID_LUNID, "pool-a/" + Lun1), new ZebiStorageId(Lun2, ZebiIdType.ZEBI_ID_LUNID) },
                arrayGuid = ArrayStub.Guid,
            });
            Assert.All(response.snapResults, r => Assert.True(r.exception.IsSuccess(), r.exception.message));
            string name = response.snapResults[0].zfsSnapshotFinalName;
            Assert.Matches("^vss_snap_[0-9]{13}$", name);
            Assert.Equal("pool-a/" + Lun2 + "@" + name, response.snapResults[1].zfsSnapshotPath);
            Assert.Contains("pool-a/" + Lun1 + "@" + name, ArraySnapshots(Lun1));
            Assert.Contains("pool-a/" + Lun2 + "@" + name, ArraySnapshots(Lun2));
        }

        [Fact]
        public void CreateSnapshotV1ReportsEachLunOnItsOwn()
        {
            // An unknown LUN fails only its own item, and its path is null, while the known LUN
            // still gets a snapshot on the array.
            CreateSnapshotResponse response = service.CreateSnapshot(new CreateSnapshotRequest { lunIds = new[] { Lun2, "ffffffff-0000-0000-0000-000000000000" } });
            Assert.Equal(Lun2, response.snapResults[0].lunId);
            Assert.True(response.snapResults[0].exception.IsSuccess());
            Assert.Contains(response.snapResults[0].snapshotPath, ArraySnapshots(Lun2));
            Assert.Equal("COMMAND_FAILED", response.snapResults[1].exception.code);
            Assert.Null(response.snapResults[1].snapshotPath);
        }

        [Fact]
        public void CreateAndDisconnectGoToTheArrayThatHoldsEachLun()
        {
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { new StorageSystemSetting(false, "127.0.0.2", new NetworkCredential(ArrayStub.User, ArrayStub.Password), SecondArray.Guid, "", "v1,v2") };
            new HostConfiguration().SetStorageSystemSettings(ref settings);

            CreateSnapshotResponse created = service.CreateSnapshot(new CreateSnapshotRequest { lunIds = new[] { Lun1, SecondArray.Lun } });
            Assert.All(created.snapResults, r => Assert.True(r.exception.IsSuccess(), r.exception.message));
            Assert.Contains(created.snapResults[0].snapshotPath, ArraySnapshots(Lun1));
            Assert.Contains(created.snapResults[1].snapshotPath, ArraySnapshots(SecondArray.Lun, "127.0.0.2", "pool-b"));

            // pool-x does not match Lun1's dataset on the array, so the stub answers "not found".
            // The service must report that failure with no path and no name.
            SnapshotDatasetResult refused = service.CreateZebiSnapshot(new CreateDatasetSnapshotRequest { requestIds = new[] { new ZebiStorageId(Lun1, ZebiIdType.ZEBI_ID_LUNID, "pool-x/" + Lun1) } }).snapResults[0];
            Assert.False(refused.exception.IsSuccess());
            Assert.Null(refused.zfsSnapshotPath);
            Assert.Null(refused.zfsSnapshotFinalName);

            // The tasks list the second array first, and results are expected in task order. With
            // autoRecovered set, the stub disconnects the newest snapshot of each dataset and
            // deletes it.
            DisconnectSnapshotResponse disconnected = service.DisconnectVssSnapshot(new DisconnectSnapshotRequest
            {
                disconnectTasks = new[] { new DisconnectSnapshotTask { requestId = new ZebiRequestId(SecondArray.Lun, ZebiIdType.ZEBI_ID_LUNID), zfsDatasetPath = "pool-b/" + SecondArray.Lun, autoRecovered = true },
                    new DisconnectSnapshotTask { requestId = new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID), zfsDatasetPath = "pool-a/" + Lun1, autoRecovered = true } }
            });
            Assert.Equal(new[] { created.snapResults[1].snapshotPath, created.snapResults[0].snapshotPath }, disconnected.disconnectResults.Select(r => r.zfsSnapshotPath));
            // This list is empty because the second array started with no snapshots and the one
            // created above was deleted by the disconnect.
            Assert.Empty(ArraySnapshots(SecondArray.Lun, "127.0.0.2", "pool-b"));
            Assert.DoesNotContain(created.snapResults[0].snapshotPath, ArraySnapshots(Lun1));
        }

        [Fact]
        public void FindReportsTheLunsTheArrayHoldsAndAnErrorForTheOthers()
        {
            // Each id gets its own result, so the unknown id fails only at index 1.
            FindDatasetRequest request = new FindDatasetRequest { requestIds = new[] { new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID), new ZebiRequestId("nosuch", ZebiIdType.ZEBI_ID_LUNID) } };
            FindDatasetResponse found = service.FindZebiDataset(request);
            Assert.Equal("pool-a/" + Lun1, found.findResults[0].resultId.zfsDatasetPath);
            // The owner reported for a found dataset is expected to be this machine's name.
            Assert.Equal(Environment.MachineName, found.findResults[0].resultId.ownerMachine);
            Assert.True(found.findResults[0].exception.IsSuccess());
            Assert.False(found.findResults[1].exception.IsSuccess());
            Assert.Empty(found.initiators);

            FindDatasetAttributesResponse attributes = service.FindZebiDatasetAttributes(request);
            Assert.Equal("pool-a/" + Lun1, attributes.findResults[0].dataset.datasetId.zfsDatasetPath);
            Assert.Equal("COMMAND_FAILED", attributes.findResults[1].dataset.exception.code);

            // The v1 call keeps the requested ids and their order, even for the unknown one.
            FindLunResponse v1 = service.FindZebiLun(new FindLunRequest { lunIds = new[] { Lun1, "nosuch" } });
            Assert.Equal(new[] { Lun1, "nosuch" }, v1.findResults.Select(r => r.lunId));
            Assert.Equal(Environment.MachineName, v1.findResults[0].owner);
            Assert.False(v1.findResults[1].exception.IsSuccess());
        }

        [Fact]
        public void ListsPropertiesAndApisAndDisconnectsASnapshot()
        {
            Assert.Equal(new[] { "v1", "v2" }, service.ListSupportedAPI());
            // Each requested name gets its own result, with a list of values.
            ListPropertyResponse properties = service.ListSystemProperties(new ListPropertyRequest { names = new[] { "INTELLIFLASH_ARRAY_GUID", "ZEBI_API_VERSION" } });
            Assert.Equal(new[] { ArrayStub.Guid }, properties.listResults[0].values);
            Assert.Equal(new[] { "3.0" }, properties.listResults[1].values);
            // The unknown name is sent in a request of its own. The stub fails the whole call with
            // 400 when any name is unknown, so mixing it with valid names would fail them too.
            Assert.Equal("COMMAND_FAILED", service.ListSystemProperties(new ListPropertyRequest { names = new[] { "NOSUCH" } }).listResults[0].exception.code);

            // "*" stands for a dataset path the service must resolve itself, which is the same
            // value the v1 conversion produces below.
            string snapshot = service.CreateZebiSnapshot(new CreateDatasetSnapshotRequest { requestIds = new[] { new ZebiStorageId(Lun1, ZebiIdType.ZEBI_ID_LUNID, "*") } }).snapResults[0].zfsSnapshotPath;
            DisconnectSnapshotResponse disconnected = service.DisconnectVssSnapshot(new DisconnectSnapshotRequest
            {
                disconnectTasks = new[] { new DisconnectSnapshotTask { requestId = new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID), zfsDatasetPath = "pool-a/" + Lun1, snapshotDevice = "N:\\", autoRecovered = true } }
            });
            Assert.Equal(snapshot, disconnected.disconnectResults[0].zfsSnapshotPath);
            Assert.True(disconnected.disconnectResults[0].exception.IsSuccess());
            Assert.DoesNotContain(snapshot, ArraySnapshots(Lun1));
        }

        [Fact]
        public void NotifyAndScanAnswerWithTheirOutcome()
        {
            Assert.True(service.NotifyOnChange(new NotifyRequest { name = "PATH_LOSS", eventClass = "PATH" }).IsSuccess());
            // A request with no name or event class must be refused.
            Assert.False(service.NotifyOnChange(new NotifyRequest()).IsSuccess());
            Assert.True(service.ScanHba().IsSuccess());
            Assert.StartsWith("TestPost ONE Param x", service.TestPostOneParam("x"));
        }

        [Fact]
        public void WithoutAConfiguredArrayEveryItemCarriesTheError()
        {
            // Deleting the key here removes the array set up by the constructor. Every item must
            // then carry the configuration error, not just the first.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            CreateDatasetSnapshotResponse response = service.CreateZebiSnapshot(new CreateDatasetSnapshotRequest { requestIds = new[] { new ZebiStorageId(Lun1, ZebiIdType.ZEBI_ID_LUNID), new ZebiStorageId(Lun2, ZebiIdType.ZEBI_ID_LUNID) } });
            Assert.All(response.snapResults, r => Assert.Contains("No storage system connection is configured", r.exception.message));
            Assert.All(service.FindZebiDataset(new FindDatasetRequest { requestIds = new[] { new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID) } }).findResults, r => Assert.False(r.exception.IsSuccess()));
        }

        [Fact]
        public void V1RequestsConvertToLunIdsWithUnknownPaths()
        {
            // A v1 request gives LUN-id entries with "*" as their path and keeps its backup type.
            // A null request converts to null, and an empty response converts to an empty result
            // list.
            CreateDatasetSnapshotRequest request = ConvertV1Api.ToCreateDatasetSnapshot(new CreateSnapshotRequest { lunIds = new[] { Lun1 }, backupType = ZebiBackupType.BACKUP_TYPE_COPY });
            Assert.Equal(ZebiIdType.ZEBI_ID_LUNID, request.requestIds[0].idType);
            Assert.Equal("*", request.requestIds[0].zfsDatasetPath);
            Assert.Equal(ZebiBackupType.BACKUP_TYPE_COPY, request.backupType);
            Assert.Null(ConvertV1Api.ToFindDatasetRequest(null));
            Assert.Empty(ConvertV1Api.ToFindLunResponse(new FindDatasetResponse()).findResults);
        }
    }
}
