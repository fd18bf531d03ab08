/*
 * Declares the WCF REST contracts of the snapshot service in three layers: the v1 contract, an
 * internal v2 contract that extends it, and a public v2 contract that extends both, so a host
 * implementing IMivenorSnapshotSvcV2 serves every route below. Each operation is a POST whose
 * UriTemplate is resolved against the endpoint base address, with the version prefix in the path.
 * Bare body style makes the single parameter the whole JSON request body and the return value the
 * whole JSON reply, with no wrapper object naming them.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Security.Permissions;


namespace DraleLin
{
    /// <summary>
    /// Every operation sends and receives bare JSON over POST and demands the MivenorSvcUser role.
    /// A caller whose thread principal lacks that role gets a SecurityException before the method
    /// body runs.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mivenor.example/tdpa/v1")]
    public interface IMivenorSnapshotSvc
    {
        // This api can be used for testing connections and RPC transactions
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TestPostOneParam", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        string TestPostOneParam(string oneParam);

        /// <summary>
        /// Takes no parameter, so the POST body is empty; the reply is a bare JSON array of
        /// strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "v0/ListSupportedAPI", BodyStyle = WebMessageBodyStyle.Bare,
           RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        string[] ListSupportedAPI();

        /// <summary>
        /// Attribute order on an operation does not matter; the route is fixed by UriTemplate
        /// alone.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v1/CreateSnapshot", BodyStyle = WebMessageBodyStyle.Bare,
           RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        CreateSnapshotResponse CreateSnapshot(CreateSnapshotRequest request);

        /// <summary>
        /// The whole FindLunRequest is the body; results come back as one HostLunState per entry in
        /// findResults.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v1/FindZebiLun", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        FindLunResponse FindZebiLun(FindLunRequest request);

        // The host service will query the system properties and return corresponding ZebiProperty structures.
        [WebInvoke(Method = "POST", UriTemplate = "v1/ListSystemProperties", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        ListPropertyResponse ListSystemProperties(ListPropertyRequest propertyRequest);
    }

    /// <summary>
    /// Operations declared here join the v1 operations inherited from IMivenorSnapshotSvc, so one
    /// implementation serves both route prefixes.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mivenor.example/tdpa/v2")]
    public interface IMivenorSnapshotSvcInternalV2 : IMivenorSnapshotSvc
    {
        /// <summary>
        /// Takes the same request type as FindZebiDataset, but the response carries volume and
        /// share attributes for each dataset.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v2/FindZebiDatasetAttributes", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        FindDatasetAttributesResponse FindZebiDatasetAttributes(FindDatasetRequest request);

        /// <summary>
        /// The request body holds an array of DisconnectSnapshotTask, and each one gets a
        /// DisconnectSnapshotResult with its own exception.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v2/DisconnectVssSnapshot", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        DisconnectSnapshotResponse DisconnectVssSnapshot(DisconnectSnapshotRequest request);
    }

    /// <summary>
    /// Repeating IMivenorSnapshotSvc in the base list adds no operations, because
    /// IMivenorSnapshotSvcInternalV2 already inherits it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mivenor.example/tdpa/v2")]
    public interface IMivenorSnapshotSvcV2 : IMivenorSnapshotSvcInternalV2, DraleLin.IMivenorSnapshotSvc
    {
        //  This function searches the zebientities that are related to host
        //  Zebient can not host a snapshot, only a LUN can hold snapshot and host snapshot
        [WebInvoke(Method = "POST", UriTemplate = "v2/FindZebiDataset", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        FindDatasetResponse FindZebiDataset(FindDatasetRequest request);

        /// <summary>
        /// The v2 counterpart of CreateSnapshot: it takes typed ZebiStorageId entries plus
        /// consistency and description fields, and returns SnapshotDatasetResult entries.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v2/CreateZebiSnapshot", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        CreateDatasetSnapshotResponse CreateZebiSnapshot(CreateDatasetSnapshotRequest request);

        /// <summary>
        /// The reply is a single ZebiException whose code the caller checks with IsSuccess, since
        /// there are no result items to carry it.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v2/NotifyOnChange", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        ZebiException NotifyOnChange(NotifyRequest notifyRequest);

        /// <summary>
        /// Takes no parameter, so the POST body is empty; the outcome comes back as one
        /// ZebiException, the same as for NotifyOnChange.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "v2/ScanHba", BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [PrincipalPermission(SecurityAction.Demand, Role = "MivenorSvcUser")]
        ZebiException ScanHba();
    }
}
