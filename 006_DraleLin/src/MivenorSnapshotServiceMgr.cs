using System;
using System.Collections.Generic;
using System.Linq;
using DraleLin;

namespace Mivenor.Dp.ControlMgt
{
    /// <summary>
    /// Carries out the agent's REST operations. The storage side runs against the arrays of the
    /// host configuration through StorageSystemFactory; the Windows side (COM, VSS, volumes,
    /// host bus adapters, iSCSI sessions) does not exist on this host and is said so where it
    /// would run.
    /// </summary>
    public class MivenorSnapshotServiceMgr
    {
        private const string COMMAND_SUCCEED = "COMMAND_SUCCEED";
        private const string COMMAND_FAILED = "COMMAND_FAILED";
        private const string SNAPSHOT_PREFIX = "vss_snap_";
        private readonly HostConfiguration m_configuration = new HostConfiguration();

        /// <summary>
        /// Would initialize COM and its security for the VSS calls; there is no COM on this host.
        /// </summary>
        public static void InitializeComStatic()
        {
        }

        public string[] ListSupportedAPI()
        {
            return HostConfiguration.C_DPS_WEBAPI_SUPPORTED.Split(',');
        }

        /// <summary>
        /// One snapshot set: every dataset gets {dataset}@vss_snap_{milliseconds} on the array the
        /// request names. An id without a dataset path ("*" from the v1 call) takes the path of
        /// the LUN with that id.
        /// </summary>
        public CreateDatasetSnapshotResponse CreateZebiSnapshot(CreateDatasetSnapshotRequest snapshotRequest)
        {
            ZebiStorageId[] ids = snapshotRequest.requestIds ?? new ZebiStorageId[0];
            SnapshotDatasetResult[] results = ids.Select(id => new SnapshotDatasetResult { resultId = id }).ToArray();
            string snapshotName = SNAPSHOT_PREFIX + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            try
            {
                IStorageSystem storage = OpenStorage(ConfiguredSettings(snapshotRequest.arrayGuid).First());
                string[] lunIds = ids.Where(id => !HasDatasetPath(id)).Select(id => id.name).ToArray();
                ZebiLunStatus[] luns = lunIds.Length > 0 ? storage.ListLunsById(lunIds) : new ZebiLunStatus[0];
                List<string> snapshotPaths = new List<string>();
                foreach (SnapshotDatasetResult result in results)
                {
                    string dataset = result.resultId.zfsDatasetPath;
                    if (!HasDatasetPath(result.resultId))
                    {
                        ZebiLunStatus lun = luns.FirstOrDefault(l => IsLun(l, result.resultId.name));
                        dataset = null == lun ? null : lun.alias;
                    }
                    if (null == dataset)
                    {
                        result.exception = NotFound(result.resultId.name);
                        continue;
                    }
                    result.zfsSnapshotPath = dataset + "@" + snapshotName;
                    result.zfsSnapshotFinalName = snapshotName;
                    snapshotPaths.Add(result.zfsSnapshotPath);
                }

                ZebiDatasetStatus[] statuses = snapshotPaths.Count > 0 ? storage.CreateSnapshots(snapshotPaths.ToArray(), false, true) : new ZebiDatasetStatus[0];
                foreach (SnapshotDatasetResult result in results.Where(r => null == r.exception))
                {
                    ZebiDatasetStatus status = statuses.FirstOrDefault(s => s.datasetPath == result.zfsSnapshotPath);
                    result.exception = null == status ? new ZebiException("The storage array did not report the snapshot", COMMAND_FAILED, result.zfsSnapshotPath)
                        : ToZebiException(status.commandStatus, status.commandException, result.zfsSnapshotPath);
                }
            }
            catch (Exception ex)
            {
                foreach (SnapshotDatasetResult result in results.Where(r => null == r.exception))
                {
                    result.exception = ToZebiException(ex);
                }
            }
            return new CreateDatasetSnapshotResponse { snapResults = results };
        }

        /// <summary>
        /// The array's values of the properties asked for, one entry per name.
        /// </summary>
        public ListPropertyResponse ListSystemProperties(ListPropertyRequest propertyRequest)
        {
            string[] names = propertyRequest.names ?? new string[0];
            try
            {
                string[] values = OpenStorage(ConfiguredSettings(null).First()).ListSystemProperties(names, null);
                return new ListPropertyResponse
                {
                    listResults = names.Select((name, i) => new SystemProperty
                    {
                        name = name,
                        values = i < values.Length ? new[] { values[i] } : new string[0],
                        exception = i < values.Length ? Success(name) : new ZebiException("The storage array did not report the property", COMMAND_FAILED, name),
                    }).ToArray()
                };
            }
            catch (Exception ex)
            {
                return new ListPropertyResponse { listResults = names.Select(name => new SystemProperty { name = name, values = new string[0], exception = ToZebiException(ex) }).ToArray() };
            }
        }

        /// <summary>
        /// Dismounting the snapshot volume is Windows' part and there is none here; the array
        /// detaches the snapshot.
        /// </summary>
        public DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest disconnectRequest)
        {
            try
            {
                return OpenStorage(ConfiguredSettings(null).First()).DisconnectVssSnapshot(disconnectRequest);
            }
            catch (Exception ex)
            {
                DisconnectSnapshotTask[] tasks = disconnectRequest.disconnectTasks ?? new DisconnectSnapshotTask[0];
                return new DisconnectSnapshotResponse { disconnectResults = tasks.Select(t => new DisconnectSnapshotResult { resultId = t.requestId, exception = ToZebiException(ex) }).ToArray() };
            }
        }

        /// <summary>
        /// The LUNs found on the configured arrays, owned by this host. This host has no
        /// initiators or volumes of its own here.
        /// </summary>
        public FindDatasetResponse FindZebiDataset(FindDatasetRequest findRequest)
        {
            return new FindDatasetResponse { findResults = FindLuns(findRequest), initiators = new string[0] };
        }

        public FindDatasetAttributesResponse FindZebiDatasetAttributes(FindDatasetRequest findRequest)
        {
            return new FindDatasetAttributesResponse
            {
                findResults = FindLuns(findRequest).Select(found => new FindDatasetAttributesResult
                {
                    dataset = new HostDatasetAttributes
                    {
                        datasetId = found.resultId,
                        volumes = new HostVolumeAttributes[0],
                        zebiNodeFqdn = found.zebiNodeFqdn,
                        priority = found.priority,
                        exception = found.exception,
                    }
                }).ToArray()
            };
        }

        /// <summary>
        /// The arrays this host is connected to. Without iSCSI sessions or FC ports here, these
        /// are the configured connections.
        /// </summary>
        public FindConnectedSystemResponse FindConnectedSystems()
        {
            return new FindConnectedSystemResponse { findResults = ConfiguredSettings(null).Select(s => s.StorageSystemName).ToArray() };
        }

        /// <summary>
        /// A data protection agent's event is acknowledged; failure comes back as the value.
        /// </summary>
        public ZebiException NotifyOnChange(NotifyRequest notifyRequest)
        {
            if (null == notifyRequest || string.IsNullOrEmpty(notifyRequest.name))
            {
                return new ZebiException("Invalid notification, the event name is missing", COMMAND_FAILED, string.Empty);
            }
            return new ZebiException(string.Format("Notification {0} received", notifyRequest.name), COMMAND_SUCCEED, notifyRequest.eventClass);
        }

        /// <summary>
        /// A rescan of the host bus adapters; this host has none to rescan.
        /// </summary>
        public ZebiException ScanHba()
        {
            return new ZebiException("Host bus adapter scan complete, this host has no host bus adapters", COMMAND_SUCCEED, string.Empty);
        }

        private FindDatasetResult[] FindLuns(FindDatasetRequest findRequest)
        {
            ZebiRequestId[] ids = (null == findRequest ? null : findRequest.requestIds) ?? new ZebiRequestId[0];
            FindDatasetResult[] results = ids.Select(id => new FindDatasetResult { resultId = new ZebiStorageId(id.name, id.idType), exception = NotFound(id.name) }).ToArray();
            try
            {
                foreach (StorageSystemSetting setting in ConfiguredSettings(findRequest.arrayGuid))
                {
                    ZebiLunStatus[] luns = OpenStorage(setting).ListLunsById(ids.Select(id => id.name).ToArray());
                    foreach (FindDatasetResult result in results.Where(r => !r.exception.IsSuccess()))
                    {
                        ZebiLunStatus lun = luns.FirstOrDefault(l => IsLun(l, result.resultId.name));
                        if (null != lun)
                        {
                            result.resultId = new ZebiStorageId(result.resultId.name, ZebiIdType.ZEBI_ID_LUNID, lun.alias, Environment.MachineName);
                            result.zebiNodeFqdn = HostConfiguration.TVALUE_UNSUPPORTED == setting.ArrayFqdn || string.IsNullOrEmpty(setting.ArrayFqdn) ? setting.StorageSystemName : setting.ArrayFqdn;
                            result.exception = Success(result.resultId.name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                foreach (FindDatasetResult result in results.Where(r => !r.exception.IsSuccess()))
                {
                    result.exception = ToZebiException(ex);
                }
            }
            return results;
        }

        /// <summary>
        /// The configured array connections, all of them or the one with the array guid. The
        /// default setting names no array and is left out.
        /// </summary>
        private List<StorageSystemSetting> ConfiguredSettings(string arrayGuid)
        {
            List<StorageSystemSetting> settings = m_configuration.GetStorageSystemSettings(new[] { ".*" })
                .Where(s => !s.IsFailed() && !StorageSystemSetting.IsDefaultSetting(s.StorageSystemName))
                .Where(s => string.IsNullOrEmpty(arrayGuid) || Module1.MatchesArrayGuid(arrayGuid, s)).ToList();
            if (0 == settings.Count)
            {
                throw new Exception(string.Format("No storage system connection is configured{0}, please run the configuration (Add-TdpStorageSystem).", string.IsNullOrEmpty(arrayGuid) ? string.Empty : " for the array " + arrayGuid));
            }
            return settings;
        }

        private static IStorageSystem OpenStorage(StorageSystemSetting setting)
        {
            return new StorageSystemFactory().Create(setting.StorageSystemName, setting.ArrayGuid);
        }

        private static bool HasDatasetPath(ZebiStorageId id)
        {
            return !string.IsNullOrEmpty(id.zfsDatasetPath) && "*" != id.zfsDatasetPath;
        }

        private static bool IsLun(ZebiLunStatus lun, string id)
        {
            return ZebiCmdStatus.ZebiSuccess == lun.commandStatus && 0 == string.Compare(lun.guid, id, true);
        }

        private static ZebiException Success(string details)
        {
            return new ZebiException("Success", COMMAND_SUCCEED, details);
        }

        private static ZebiException NotFound(string id)
        {
            return new ZebiException(string.Format("The dataset {0} was not found on the configured storage arrays", id), COMMAND_FAILED, id);
        }

        private static ZebiException ToZebiException(ZebiCmdStatus status, ZebiExceptionJson error, string details)
        {
            if (ZebiCmdStatus.ZebiSuccess == status)
            {
                return Success(details);
            }
            return null == error ? new ZebiException("Unknown error", COMMAND_FAILED, details) : new ZebiException(error.message, string.IsNullOrEmpty(error.code) ? COMMAND_FAILED : error.code, error.details);
        }

        private static ZebiException ToZebiException(Exception ex)
        {
            ZebiSystemException arrayError = ex as ZebiSystemException;
            if (null != arrayError && !string.IsNullOrEmpty(arrayError.m_zebiException.code))
            {
                return new ZebiException(arrayError.m_zebiException.message, arrayError.m_zebiException.code, arrayError.m_zebiException.details);
            }
            return new ZebiException(ex.Message, COMMAND_FAILED, TMarshal.GetExceptionInnerMessage(ex));
        }
    }
}
