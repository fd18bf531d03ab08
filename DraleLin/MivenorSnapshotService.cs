using Mivenor.Dp.ControlMgt;

namespace DraleLin
{
	/// <summary>
	/// The implementation of the service
	/// 
	/// In the web.config or in the app.config (for the service) you can specify whether to create a new instance of the 
	/// service object per call.  By default the same object instance is used (if you create a service reference you can 
	/// override and supply an instancing mode).  Since we want to be very cautious about what requests are processed and we
	/// do not want multiple requests processed in the same object instance - we need a new instance per call
	/// 
	/// since the service object is re-created with each service request, the Constructor of this object will be called per 
	/// service request.
	/// 
	/// </summary>
	[System.ServiceModel.ServiceBehavior( InstanceContextMode = (System.ServiceModel.InstanceContextMode.PerCall),
		ConcurrencyMode = (System.ServiceModel.ConcurrencyMode.Multiple) )]
	public class MivenorSnapshotService : IMivenorSnapshotSvcV2, IMivenorSnapshotSvcInternalV2, IMivenorSnapshotSvc
	{
		/// <summary>
		/// PerCall instancing gives each request a fresh object, so this always starts at zero.
		/// TestPostOneParam therefore always reports 1. ConcurrencyMode.Multiple has no effect on
		/// this field, since no instance serves more than one call.
		/// </summary>
		private int instanceCount = 0;

		public MivenorSnapshotService()
		{
			// Failures here are swallowed so the object is still built and the request still
			// reaches the operation.
			try
			{
				MivenorSnapshotServiceMgr.InitializeComStatic();
			}
			catch { }
		}

		/// <summary>
		/// For testing purpose only
		/// </summary>
		public string TestPostOneParam( string oneParam )
		{
			this.instanceCount++;
			return string.Format( "TestPost ONE Param {0} instance count: {1}", oneParam, instanceCount );
		}

		/// <summary>
		/// Returns a list of APIs the service supports
		/// </summary>
		public string[] ListSupportedAPI()
		{
			// Each operation builds its own manager, so no manager state is shared between calls
			// through this class.
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.ListSupportedAPI();
		} //ListAPI

		////
		///
		/// [create snapshot request/response] version2: recommended
		///
		/// create snapshots on specified luns
		/// specify a backup type for these snapshots - Local , LocalAfterReplicate , LocalScheduled , LocalScheduledAfterReplicate
		/// if backuptype is Local specify one or more lunids (or max 50)
		/// 
		public CreateDatasetSnapshotResponse CreateZebiSnapshot( CreateDatasetSnapshotRequest snapshotRequest )
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.CreateZebiSnapshot( snapshotRequest );
		} //CreateZebiSnapshot

		/// <summary>
		/// create snapshots on specified luns; 
		/// Sets the lunids that can be captured in one request: There will be one snapshot per lun and that snapshot WILL
		/// BE IN ITS OWN SNAPSHOT SET; this api does not handle crash consistency
		/// ZebiNode property not being specified in this version as well
		/// ** OBSOLETE ** : retained only for backward compatibility. This version should no longer be used
		/// </summary>
		public CreateSnapshotResponse CreateSnapshot( CreateSnapshotRequest snapRequestV1 )
		{
			// The V1 request is converted to V2, run through the same path as CreateZebiSnapshot,
			// and converted back. The conversion dereferences snapRequestV1 without a null check,
			// so a null request throws before reaching the manager.
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			CreateDatasetSnapshotRequest createSnapRequest = ConvertV1Api.ToCreateDatasetSnapshot( snapRequestV1 );
			CreateDatasetSnapshotResponse snapshotResV2 = snapServiceMgr.CreateZebiSnapshot( createSnapRequest );
			return ConvertV1Api.ToCreateSnapshotResponse( snapshotResV2 );
		} //CreateSnapshot

		//
		//[list properties request/response]
		public ListPropertyResponse ListSystemProperties( ListPropertyRequest propertyRequest )
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.ListSystemProperties( propertyRequest );
		} //ListSystemProperties

		//
		//[disconnect snapshot]
		//
		public DisconnectSnapshotResponse DisconnectVssSnapshot( DisconnectSnapshotRequest postRequest )
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.DisconnectVssSnapshot( postRequest );
		} //DisconnectVssSnapshot

		//
		//[findzebiluns]	
		//
		//finds the luns specified as array of lungids in the FindLunRequest object 
		//on the specified controller or on any specified cluster the controller belongs to
		//or on all systems zebi is aware of belonging to a cluster (if the specified controller or any
		//of its peer is in a cluster
		//
		public FindDatasetAttributesResponse FindZebiDatasetAttributes( FindDatasetRequest findRequest )
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.FindZebiDatasetAttributes( findRequest );
		} //FindZebiLuns:v2

		public FindDatasetResponse FindZebiDataset( FindDatasetRequest findRequest )
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.FindZebiDataset( findRequest );
		}

		//
		//[findzebiluns]	
		//
		//finds the luns specified as array of lungids in the FindLunRequest object 
		//on the specified controller or on any specified cluster the controller belongs to
		//or on all systems zebi is aware of belonging to a cluster (if the specified controller or any
		//of its peer is in a cluster
		//
		public FindLunResponse FindZebiLun( FindLunRequest findLunRequestV1 )
		{
			// A null V1 request converts to null and is handed to the manager as is. The manager's
			// response must be non-null, because ToFindLunResponse does not check it.
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			FindDatasetRequest findRequestV2 = ConvertV1Api.ToFindDatasetRequest( findLunRequestV1 );
			FindDatasetResponse dataResponseV2 = snapServiceMgr.FindZebiDataset( findRequestV2 );
			return ConvertV1Api.ToFindLunResponse( dataResponseV2 );
		} //FindZebiLuns

		//
		//[FindConnectedSystems]	
		//
		//finds all systems connected to the specfied controller
		//
		
		public FindConnectedSystemResponse FindConnectedSystems()
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.FindConnectedSystems();
		} // FindConnectedSystems

		//
		//[NotifyOnChange]
		//
		public ZebiException NotifyOnChange( NotifyRequest notifyRequest )
		{
			// The outcome is reported through the returned ZebiException value instead of a
			// response object.
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.NotifyOnChange( notifyRequest );
		} //NotifyOnChange

		//[ScanHba]
		/// <summary>
		/// A way for the callers of the Storage Snapshot Provider service (like ZDS) can initiate hba scan when they need to
		/// similar to the scanhba.exe utility
		/// </summary>
		public ZebiException ScanHba()
		{
			MivenorSnapshotServiceMgr snapServiceMgr = new MivenorSnapshotServiceMgr();
			return snapServiceMgr.ScanHba();
		}//ScanHba
	}	// class
}	// namespace
