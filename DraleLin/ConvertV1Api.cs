/*
 * Translates between the V1 and V2 snapshot API shapes, with request converters that go V1 to V2
 * and response converters that map V2 results back to V1. Request converters turn each V1 lun name
 * into a ZebiStorageId of type ZEBI_ID_LUNID with "*" in its last two fields. Response converters
 * copy each result's id name and exception. IsArrayNullOrEmpty lets every converter treat a null
 * array like an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraleLin
{
	/// <summary>
	/// Converts V1 API to V2
	/// </summary>
	public class ConvertV1Api
	{

		/// <summary>
		/// Expects a non-null request; null or empty lunIds give an empty, non-null requestIds
		/// array.
		/// </summary>
		public static CreateDatasetSnapshotRequest ToCreateDatasetSnapshot( CreateSnapshotRequest snapRequestV1 )
		{
			CreateDatasetSnapshotRequest createSnapRequest = new CreateDatasetSnapshotRequest();

			//convert the array of lunids to an array of zebi request ids
			List<ZebiStorageId> ids = new List<ZebiStorageId>();
			if ( IsArrayNullOrEmpty( snapRequestV1.lunIds ) == false )
			{
				ZebiStorageId lunId;
				foreach ( string lunName in snapRequestV1.lunIds )
				{
					lunId = new ZebiStorageId( lunName, ZebiIdType.ZEBI_ID_LUNID, "*", "*" );
					ids.Add( lunId );
				}
			}
			createSnapRequest.requestIds = ids.ToArray();
			createSnapRequest.application = snapRequestV1.application;
			createSnapRequest.backupType = snapRequestV1.backupType;
			createSnapRequest.clusterBackup = snapRequestV1.clusterBackup;
			createSnapRequest.arrayGuid = string.Empty;

			// Built from the local clock in the current culture's short date and time formats,
			// joined by one space.
			createSnapRequest.snapshotSetDescription = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

			return createSnapRequest;
		}

		public static CreateSnapshotResponse ToCreateSnapshotResponse( CreateDatasetSnapshotResponse snapResponseV2 )
		{
			CreateSnapshotResponse createSnapResponse = new CreateSnapshotResponse();

			List<SnapshotStatus> snapshotStatuses = new List<SnapshotStatus>();
			// The empty catch swallows any failure, so whatever statuses were added before it are
			// still returned.
			try
			{
				if ( IsArrayNullOrEmpty( snapResponseV2.snapResults ) == false )
				{
					SnapshotStatus snapStat;
					foreach ( SnapshotDatasetResult res in snapResponseV2.snapResults )
					{
						snapStat = new SnapshotStatus();
						snapStat.lunId = res.resultId.name;
						snapStat.snapshotPath = res.zfsSnapshotPath;
						snapStat.exception = res.exception;
						snapshotStatuses.Add( snapStat );
					}
				}
			}
			catch { }
			// Never null: no results give a zero-length array.
			createSnapResponse.snapResults = snapshotStatuses.ToArray();

			return createSnapResponse;
		}

		public static FindDatasetRequest ToFindDatasetRequest( FindLunRequest findRequestV1 )
		{
			FindDatasetRequest findDataset = null;
			try
			{
				// Null input yields null rather than an empty request.
				if ( findRequestV1 == null )
					return null;

				findDataset = new FindDatasetRequest();
				List<ZebiStorageId> ids = new List<ZebiStorageId>();
				ZebiStorageId lunId;
				//convert the array of lunids to an array of zebi request ids
				if ( findRequestV1.lunIds != null )
				{
					foreach ( string strlunId in findRequestV1.lunIds )
					{
						lunId = new ZebiStorageId( strlunId, ZebiIdType.ZEBI_ID_LUNID, "*", "*" );
						ids.Add( lunId );
					} //foreach
				} //if
				findDataset.requestIds = ids.ToArray();
				findDataset.clusterSearch = findRequestV1.clusterSearch;

				//there was an option in APi v2 to supply one or more nodes to search.  we only need one at the moment	
				findDataset.zebiNodeFqdns = new string[0];
				// Only one node is carried over; a null or empty value leaves zero nodes.
				if ( string.IsNullOrEmpty( findRequestV1.zebiNodeFqdn ) == false )
					findDataset.zebiNodeFqdns = new string[] { findRequestV1.zebiNodeFqdn };
			}
			catch ( Exception ) { }

			// An exception after the object is created is swallowed and the partly filled request
			// is returned.
			return findDataset;
		}

		public static FindLunResponse ToFindLunResponse( FindDatasetResponse findResponseV2 )
		{
			FindLunResponse findLunResponse = new FindLunResponse();
			// Preset so the response never holds a null array; findResponseV2 itself must be
			// non-null.
			findLunResponse.findResults = new HostLunState[0];
			if ( ConvertV1Api.IsArrayNullOrEmpty( findResponseV2.findResults ) == false )
			{
				List<HostLunState> findLunStates = new List<HostLunState>();

				HostLunState lunState;
				foreach ( FindDatasetResult findRes in findResponseV2.findResults )
				{
					lunState = new HostLunState();
					lunState.lunId = findRes.resultId.name;
					lunState.owner = findRes.resultId.ownerMachine;
					lunState.exception = findRes.exception;
					findLunStates.Add( lunState );
				}//foreach
				findLunResponse.findResults = findLunStates.ToArray();
			}
			return findLunResponse;
		}

		/// <summary>
		/// Util for arrays returned as DataContracts can be null
		/// </summary>
		public static bool IsArrayNullOrEmpty( object[] arrayToCheck )
		{
			// Treats null and zero length the same, so callers need no separate null test.
			if ( arrayToCheck == null )
				return true;
			if ( arrayToCheck.Length == 0 )
				return true;
			return false;
		}
	} // class
}
