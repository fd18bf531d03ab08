using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using DraleLin;
using Microsoft.Win32;
using Xunit;

namespace Mivenor.Dp.Tests
{
    [Collection("array")]
    public class AgentServiceTests : IDisposable
    {
        const string Lun1 = "113390fc-732b-1369-9b4e-b23b6be4764d", Lun2 = "2a7c11d0-5e3f-4c1b-9d2e-0f1e2d3c4b5a";
        readonly MivenorSnapshotService service = new MivenorSnapshotService();

        public AgentServiceTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            List<StorageSystemSetting> settings = new List<StorageSystemSetting> { new StorageSystemSetting(false, "127.0.0.1", new NetworkCredential(ArrayStub.User, ArrayStub.Password), ArrayStub.Guid, "", "v1,v2") };
            new HostConfiguration().SetStorageSystemSettings(ref settings);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
        }

        static string[] ArraySnapshots(string lun)
        {
            return new StorageSystemFactory().Create("127.0.0.1", ArrayStub.Guid).ListSnapshots("pool-a/" + lun, "vss_snap_.*");
        }

        [Fact]
        public void HostServesTheServiceOnTheConfiguredPort()
        {
            using (RegistryKey agent = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Mivenor\MivenorDataProtectionAgent"))
            {
                agent.SetValue("TDPA_PORT", "18743");
            }
            Process host = Process.Start(new ProcessStartInfo("mono", ArrayStub.Root + "/bin/Mivenor.Dp.Agent.Host.exe") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                Assert.Contains("listening at http://localhost:18743/MivenorDataProtectionAgent/", host.StandardOutput.ReadLine());
                WebClient client = new WebClient { Credentials = new NetworkCredential("Admin", "PASSWORD_PLACEHOLDER") };
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                Assert.Equal("\"TestPost ONE Param hi instance count: 1\"", client.UploadString("http://localhost:18743/MivenorDataProtectionAgent/TestPostOneParam", "\"hi\""));
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                Assert.Equal("[\"v1\",\"v2\"]", client.UploadString("http://localhost:18743/MivenorDataProtectionAgent/v0/ListSupportedAPI", "{}"));
            }
            finally
            {
                host.Kill();
            }
        }

        [Fact]
        public void CreateZebiSnapshotSnapshotsEachDatasetOnTheArray()
        {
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
            CreateSnapshotResponse response = service.CreateSnapshot(new CreateSnapshotRequest { lunIds = new[] { Lun2, "ffffffff-0000-0000-0000-000000000000" } });
            Assert.Equal(Lun2, response.snapResults[0].lunId);
            Assert.True(response.snapResults[0].exception.IsSuccess());
            Assert.Contains(response.snapResults[0].snapshotPath, ArraySnapshots(Lun2));
            Assert.Equal("COMMAND_FAILED", response.snapResults[1].exception.code);
            Assert.Null(response.snapResults[1].snapshotPath);
        }

        [Fact]
        public void FindReportsTheLunsTheArrayHoldsAndAnErrorForTheOthers()
        {
            FindDatasetRequest request = new FindDatasetRequest { requestIds = new[] { new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID), new ZebiRequestId("nosuch", ZebiIdType.ZEBI_ID_LUNID) } };
            FindDatasetResponse found = service.FindZebiDataset(request);
            Assert.Equal("pool-a/" + Lun1, found.findResults[0].resultId.zfsDatasetPath);
            Assert.Equal(Environment.MachineName, found.findResults[0].resultId.ownerMachine);
            Assert.True(found.findResults[0].exception.IsSuccess());
            Assert.False(found.findResults[1].exception.IsSuccess());
            Assert.Empty(found.initiators);

            FindDatasetAttributesResponse attributes = service.FindZebiDatasetAttributes(request);
            Assert.Equal("pool-a/" + Lun1, attributes.findResults[0].dataset.datasetId.zfsDatasetPath);
            Assert.Equal("COMMAND_FAILED", attributes.findResults[1].dataset.exception.code);

            FindLunResponse v1 = service.FindZebiLun(new FindLunRequest { lunIds = new[] { Lun1, "nosuch" } });
            Assert.Equal(new[] { Lun1, "nosuch" }, v1.findResults.Select(r => r.lunId));
            Assert.Equal(Environment.MachineName, v1.findResults[0].owner);
            Assert.False(v1.findResults[1].exception.IsSuccess());
        }

        [Fact]
        public void ListsPropertiesAndApisAndDisconnectsASnapshot()
        {
            Assert.Equal(new[] { "v1", "v2" }, service.ListSupportedAPI());
            ListPropertyResponse properties = service.ListSystemProperties(new ListPropertyRequest { names = new[] { "INTELLIFLASH_ARRAY_GUID", "ZEBI_API_VERSION" } });
            Assert.Equal(new[] { ArrayStub.Guid }, properties.listResults[0].values);
            Assert.Equal(new[] { "3.0" }, properties.listResults[1].values);
            Assert.Equal("COMMAND_FAILED", service.ListSystemProperties(new ListPropertyRequest { names = new[] { "NOSUCH" } }).listResults[0].exception.code);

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
            Assert.False(service.NotifyOnChange(new NotifyRequest()).IsSuccess());
            Assert.True(service.ScanHba().IsSuccess());
            Assert.StartsWith("TestPost ONE Param x", service.TestPostOneParam("x"));
        }

        [Fact]
        public void WithoutAConfiguredArrayEveryItemCarriesTheError()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Mivenor", false);
            CreateDatasetSnapshotResponse response = service.CreateZebiSnapshot(new CreateDatasetSnapshotRequest { requestIds = new[] { new ZebiStorageId(Lun1, ZebiIdType.ZEBI_ID_LUNID), new ZebiStorageId(Lun2, ZebiIdType.ZEBI_ID_LUNID) } });
            Assert.All(response.snapResults, r => Assert.Contains("No storage system connection is configured", r.exception.message));
            Assert.All(service.FindZebiDataset(new FindDatasetRequest { requestIds = new[] { new ZebiRequestId(Lun1, ZebiIdType.ZEBI_ID_LUNID) } }).findResults, r => Assert.False(r.exception.IsSuccess()));
        }

        [Fact]
        public void V1RequestsConvertToLunIdsWithUnknownPaths()
        {
            CreateDatasetSnapshotRequest request = ConvertV1Api.ToCreateDatasetSnapshot(new CreateSnapshotRequest { lunIds = new[] { Lun1 }, backupType = ZebiBackupType.BACKUP_TYPE_COPY });
            Assert.Equal(ZebiIdType.ZEBI_ID_LUNID, request.requestIds[0].idType);
            Assert.Equal("*", request.requestIds[0].zfsDatasetPath);
            Assert.Equal(ZebiBackupType.BACKUP_TYPE_COPY, request.backupType);
            Assert.Null(ConvertV1Api.ToFindDatasetRequest(null));
            Assert.Empty(ConvertV1Api.ToFindLunResponse(new FindDatasetResponse()).findResults);
        }
    }
}
