using System;
using System.ServiceModel;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Contracts
{
    /// <summary>
    /// Provides basic funtionality for other interfaces.
    /// </summary>
    [ServiceContract]
    public interface IConnectorServiceBaseFunctions
    {
        /// <summary>
        /// The implementation needs to be non-blocking and return immediately.
        /// </summary>
        [OperationContract]
        PingResponse Ping();

        /// <summary>
        /// The implementation needs to be non-blocking and return immediately.
        /// Needs to mark the instance as "connected".
        /// NOTE: Now the Result is of type <see cref="ConnectResponse" />
        /// </summary>
        [OperationContract]
        ConnectResponse ConnectApi();

        /// <summary>
        /// connectorFunction is echoed back in FeatureRequestResponse.FeatureName so the caller can match
        /// the answer to its query.
        /// </summary>
        [OperationContract]
        FeatureRequestResponse FeatureSupported(string connectorFunction);

        /// <summary>
        /// The implementation needs to be non-blocking and return immediately.
        /// Needs to mark the instance as "disconnected".
        /// Will be called when the client closes its connection.
        /// NOTE: Now the Result is of type <see cref="DisconnectResponse" />
        /// </summary>
        [OperationContract]
        DisconnectResponse DisconnectApi();
    }

    /// <summary>
    /// Project and elevation operations; each returns a response whose data members are expected
    /// non-null only when no error occurred.
    /// </summary>
    [ServiceContract]
    public interface IConnectorServiceApiFunctions
    {
        [OperationContract]
        ProjectResponse CreateProject();

        [OperationContract]
        ProjectResponse SelectProject();

        [OperationContract]
        ProjectResponse GetProject(Guid projectGuid);

        /// <summary>
        /// fileContent carries the raw bytes of the file to import into the project identified by
        /// projectGuid.
        /// </summary>
        [OperationContract]
        ElevationResponse ImportB2L(Guid projectGuid, byte[] fileContent);
        /// <summary>
        /// Export is identified by ProjectElevation pairs, and failures per elevation come back in
        /// ElevationExportFailures.
        /// </summary>
        [OperationContract]
        ElevationExportResponse ExportL2B(ProjectElevation[] elevations);

        [OperationContract]
        ElevationResponse CreateElevation(Guid projectGuid);
        [OperationContract]
        ElevationResponse CreateElementPriceListElevation(Guid projectGuid);
        /// <summary>
        /// Despite the parameter name, each entry carries both a project and an elevation Guid, and
        /// several elevations can be requested at once.
        /// </summary>
        [OperationContract]
        ElevationResponse GetElevation(ProjectElevation[] elevationGuids);
        [OperationContract]
        ElevationResponse EditElevation(ProjectElevation projectElevation);
        /// <summary>
        /// elevationInstancesToAdd is the number of instances the clone should get.
        /// </summary>
        [OperationContract]
        ElevationResponse CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd);
        [OperationContract]
        ElevationResponse SelectElevationByProject(Guid projectGuid);
        [OperationContract]
        ElevationResponse DeleteElevation(ProjectElevation projectElevation);
        [OperationContract]
        ElevationResponse RestoreElevation(ProjectElevation projectElevation);
        [OperationContract]
        ElevationResponse SetElevationAlternative(ProjectElevation projectElevation, bool alternative);

        /// <summary>
        /// Adding and deleting happen in one call; the response reports the Guids actually added
        /// and deleted.
        /// </summary>
        [OperationContract]
        ElevationInstancesResponse ChangeElevationInstances(
            ProjectElevation projectElevation,
            int elevationInstancesToAdd,
            Guid[] elevationInstancesToDelete);

    }
}
