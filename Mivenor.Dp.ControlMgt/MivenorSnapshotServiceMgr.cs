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
		/// One snapshot set: every dataset gets {dataset}@vss_snap_{milliseconds} on the array that
		/// holds its LUN, among the arrays the request names. An id without a dataset path ("*"
		/// from the v1 call) takes the path of the LUN with that id.
		/// </summary>
		public CreateDatasetSnapshotResponse CreateZebiSnapshot(CreateDatasetSnapshotRequest snapshotRequest)
		{
			ZebiStorageId[] ids = snapshotRequest.requestIds ?? new ZebiStorageId[0];
			SnapshotDatasetResult[] results = ids.Select(id => new SnapshotDatasetResult { resultId = id }).ToArray();
			string snapshotName = SNAPSHOT_PREFIX + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			StorageSystemSetting[] arrays = new StorageSystemSetting[ids.Length];
			ZebiLunStatus[] luns = new ZebiLunStatus[ids.Length];
			Exception failure = LocateLuns(ids.Select(id => id.name).ToArray(), snapshotRequest.arrayGuid, arrays, luns);
			for (int i = 0; i < ids.Length; i++)
			{
				if (null == arrays[i])
				{
					results[i].exception = null == failure ? NotFound(ids[i].name) : ToZebiException(failure);
				}
			}
			foreach (StorageSystemSetting array in arrays.Where(a => null != a).Distinct())
			{
				int[] onArray = Enumerable.Range(0, ids.Length).Where(i => arrays[i] == array).ToArray();
				string[] snapshotPaths = onArray.Select(i => (HasDatasetPath(ids[i]) ? ids[i].zfsDatasetPath : luns[i].alias) + "@" + snapshotName).ToArray();
				try
				{
					ZebiDatasetStatus[] statuses = OpenStorage(array).CreateSnapshots(snapshotPaths, false, true);
					for (int k = 0; k < onArray.Length; k++)
					{
						ZebiDatasetStatus status = statuses.FirstOrDefault(s => s.datasetPath == snapshotPaths[k]);
						results[onArray[k]].exception = null == status ? new ZebiException("The storage array did not report the snapshot", COMMAND_FAILED, snapshotPaths[k])
							: ToZebiException(status.commandStatus, status.commandException, snapshotPaths[k]);
					}
				}
				catch (Exception ex)
				{
					foreach (int i in onArray)
					{
						results[i].exception = ToZebiException(ex);
					}
				}
				for (int k = 0; k < onArray.Length; k++)
				{
					if (results[onArray[k]].exception.IsSuccess())
					{
						results[onArray[k]].zfsSnapshotPath = snapshotPaths[k];
						results[onArray[k]].zfsSnapshotFinalName = snapshotName;
					}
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
		/// Dismounting the snapshot volume is Windows' part and there is none here; the array that
		/// holds each task's LUN detaches the snapshot.
		/// </summary>
		public DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest disconnectRequest)
		{
			DisconnectSnapshotTask[] tasks = disconnectRequest.disconnectTasks ?? new DisconnectSnapshotTask[0];
			DisconnectSnapshotResult[] results = tasks.Select(t => new DisconnectSnapshotResult { resultId = t.requestId }).ToArray();
			StorageSystemSetting[] arrays = new StorageSystemSetting[tasks.Length];
			Exception failure = LocateLuns(tasks.Select(t => null == t.requestId ? null : t.requestId.name).ToArray(), null, arrays, new ZebiLunStatus[tasks.Length]);
			for (int i = 0; i < tasks.Length; i++)
			{
				if (null == arrays[i])
				{
					results[i].exception = null == failure ? NotFound(null == tasks[i].requestId ? tasks[i].zfsDatasetPath : tasks[i].requestId.name) : ToZebiException(failure);
				}
			}
			foreach (StorageSystemSetting array in arrays.Where(a => null != a).Distinct())
			{
				int[] onArray = Enumerable.Range(0, tasks.Length).Where(i => arrays[i] == array).ToArray();
				try
				{
					DisconnectSnapshotResult[] disconnected = OpenStorage(array).DisconnectVssSnapshot(new DisconnectSnapshotRequest { disconnectTasks = onArray.Select(i => tasks[i]).ToArray() }).disconnectResults;
					for (int k = 0; k < onArray.Length; k++)
					{
						results[onArray[k]] = k < disconnected.Length ? disconnected[k] : new DisconnectSnapshotResult { resultId = tasks[onArray[k]].requestId, exception = new ZebiException("The storage array did not report the disconnect", COMMAND_FAILED, tasks[onArray[k]].zfsDatasetPath) };
					}
				}
				catch (Exception ex)
				{
					foreach (int i in onArray)
					{
						results[i].exception = ToZebiException(ex);
					}
				}
			}
			return new DisconnectSnapshotResponse { disconnectResults = results };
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
			StorageSystemSetting[] arrays = new StorageSystemSetting[ids.Length];
			ZebiLunStatus[] luns = new ZebiLunStatus[ids.Length];
			Exception failure = LocateLuns(ids.Select(id => id.name).ToArray(), findRequest.arrayGuid, arrays, luns);
			for (int i = 0; i < ids.Length; i++)
			{
				StorageSystemSetting setting = arrays[i];
				if (null != setting)
				{
					results[i].resultId = new ZebiStorageId(ids[i].name, ZebiIdType.ZEBI_ID_LUNID, luns[i].alias, Environment.MachineName);
					results[i].zebiNodeFqdn = HostConfiguration.TVALUE_UNSUPPORTED == setting.ArrayFqdn || string.IsNullOrEmpty(setting.ArrayFqdn) ? setting.StorageSystemName : setting.ArrayFqdn;
					results[i].exception = Success(ids[i].name);
				}
				else if (null != failure)
				{
					results[i].exception = ToZebiException(failure);
				}
			}
			return results;
		}

		/// <summary>
		/// Finds the configured array (narrowed by the array guid) that holds each id's LUN, and
		/// the LUN. An array that fails ends the search: the ids not found by then are left
		/// empty and the failure is returned.
		/// </summary>
		private Exception LocateLuns(string[] lunIds, string arrayGuid, StorageSystemSetting[] arrays, ZebiLunStatus[] luns)
		{
			try
			{
				foreach (StorageSystemSetting setting in ConfiguredSettings(arrayGuid))
				{
					ZebiLunStatus[] found = OpenStorage(setting).ListLunsById(lunIds);
					for (int i = 0; i < lunIds.Length; i++)
					{
						ZebiLunStatus lun = null == arrays[i] ? found.FirstOrDefault(l => IsLun(l, lunIds[i])) : null;
						if (null != lun)
						{
							arrays[i] = setting;
							luns[i] = lun;
						}
					}
				}
			}
			catch (Exception ex)
			{
				return ex;
			}
			return null;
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
