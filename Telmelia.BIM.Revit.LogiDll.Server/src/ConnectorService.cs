/*
 * Exposes a WCF connector service as an abstract base: concrete subclasses supply the real API
 * operations through the protected abstract methods. Each contract method is implemented
 * explicitly and routes its call through ExecuteServiceResponseSafe. That wrapper logs entry and
 * exit and sends Entering and Leaving arguments to subscribed observers. On any exception it logs
 * the exception, reports it to observers, and then either rethrows it or returns a null response,
 * depending on the constructor flag. The API path and target form handle are captured once at
 * construction and handed to ConnectApi when a client connects, and a feature map readable by
 * subclasses answers FeatureSupported queries.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.Revit.LogiDll.Server;

/// <summary>
/// WCF uses one service instance for all calls and lets only one call run at a time, so the
/// observer manager and feature map are shared across calls but not touched concurrently by WCF
/// dispatch. The applier attribute installs the logging error handler on the host's dispatchers.
/// </summary>
[ConnectorServiceErrorHandlerApplier]
[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
public abstract class ConnectorService : IConnectorService, IConnectorServiceBaseFunctions, IConnectorServiceApiFunctions,
    IConnectorServiceObsoleteApiFunctions, IObservable<ConnectorServiceArgument>
{
    /// <summary>
    /// Passed to ConnectApi on every connect call; it is never null because the constructor rejects
    /// null.
    /// </summary>
    private readonly string _apiPath;
    /// <summary>
    /// Passed unchanged to ConnectApi; the constructor accepts any value, zero included.
    /// </summary>
    private readonly IntPtr _targetFormHandle;
    /// <summary>
    /// When true, exceptions caught in ExecuteServiceResponseSafe are rethrown to WCF after
    /// logging; when false, the caller receives a null response instead.
    /// </summary>
    private readonly bool _rethrowServiceResponseErrors;

    /// <summary>
    /// Subclasses implement these operations, and each is invoked only through the matching
    /// explicit contract method, inside ExecuteServiceResponseSafe.
    /// </summary>
    protected abstract ConnectResponse ConnectApi(string apiPath, IntPtr targetFormHandle);
    protected abstract DisconnectResponse DisconnectApi();
    protected abstract ProjectResponse CreateProject();
    protected abstract ProjectResponse SelectProject();
    protected abstract ProjectResponse GetProject(Guid projectGuid);
    protected abstract ElevationResponse ImportElevationXml(long revitId, byte[] fileContent);
    protected abstract ElevationResponse ImportB2L(Guid projectGuid, byte[] fileContent);
    protected abstract ElevationExportResponse ExportL2B(ProjectElevation[] elevationGuids);
    protected abstract ElevationResponse CreateElevation(Guid projectGuid);
    protected abstract ElevationResponse CreateElementPriceListElevation(Guid projectGuid);
    protected abstract ElevationResponse GetElevation(ProjectElevation[] elevationGuids);
    protected abstract ElevationResponse EditElevation(ProjectElevation projectElevation);
    protected abstract ElevationResponse CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd);
    protected abstract ElevationResponse SelectElevation();
    protected abstract ElevationResponse SelectElevationByProject(Guid projectGuid);
    protected abstract ElevationResponse DeleteElevation(ProjectElevation projectElevation);
    protected abstract ElevationResponse RestoreElevation(ProjectElevation projectElevation);
    protected abstract ElevationResponse SetElevationAlternative(ProjectElevation projectElevation, bool alternative);
    protected abstract ElevationInstancesResponse ChangeElevationInstances(ProjectElevation projectElevation,
        int elevationInstancesToAdd, Guid[] elevationInstancesToDelete);

    /// <summary>
    /// Receives the Entering, Leaving, completion and error notifications raised by
    /// ExecuteServiceResponseSafe for each call; observers join through Subscribe.
    /// </summary>
    private readonly ObserverManager<ConnectorServiceArgument> _observerManager =
        new ObserverManager<ConnectorServiceArgument>();

    /// <summary>
    /// Queried by FeatureSupported and handed to subclasses through GetConnectorServiceFeatureMap;
    /// it is created with defaultFeatureSupport set to false.
    /// </summary>
    private readonly FeatureMap<IConnectorServiceApiFunctions> _featureMap =
        new FeatureMap<IConnectorServiceApiFunctions>(defaultFeatureSupport: false);

    protected ConnectorService(string apiPath, IntPtr targetFormHandle, bool rethrowServiceResponseErrors)
    {
        _apiPath = apiPath ?? throw new ArgumentNullException(nameof(apiPath));
        _targetFormHandle = targetFormHandle;
        _rethrowServiceResponseErrors = rethrowServiceResponseErrors;
    }

    protected FeatureMap<IConnectorServiceApiFunctions> GetConnectorServiceFeatureMap()
    {
        return _featureMap;
    }

    public IDisposable Subscribe(IObserver<ConnectorServiceArgument> observer)
    {
        return _observerManager.Subscribe(observer);
    }

    /// <summary>
    /// Runs one service operation with logging and observer notifications. On success the order is:
    /// log entering, Entering notification, the operation, Leaving notification, log leaving, then
    /// OnCompleted. The null checks sit inside the try, so a null delegate or member name is logged
    /// and reported through OnError like any failure of the operation. If the operation throws,
    /// observers see Entering followed by OnError and no Leaving. For example, with rethrow
    /// disabled, an exception thrown inside GetProject gives the client a null ProjectResponse.
    /// </summary>
    private TResponseType ExecuteServiceResponseSafe<TResponseType>(Func<TResponseType> serviceMethod,
        [CallerMemberName] string memberName = null)
        where TResponseType : BaseResponse
    {
        try
        {
            LoggerSingleton.Instance.AddCaller(CallerLogMode.Entering, memberName);

            if (serviceMethod == null)
            {
                throw new ArgumentNullException(nameof(serviceMethod));
            }
            if (memberName == null)
            {
                throw new ArgumentNullException(nameof(memberName));
            }

            _observerManager.OnNext(new ConnectorServiceArgument(this, memberName,
                ConnectorServiceArgumentType.Entering));

            TResponseType response = serviceMethod();

            _observerManager.OnNext(new ConnectorServiceArgument(this, memberName,
                ConnectorServiceArgumentType.Leaving));

            LoggerSingleton.Instance.AddCaller(CallerLogMode.Leaving, memberName);

            _observerManager.OnCompleted();

            return response;
        }
        catch (Exception exception)
        {
            LoggerSingleton.Instance.AddException(exception);

            _observerManager.OnError(exception);

            if (_rethrowServiceResponseErrors)
            {
                // A bare throw keeps the original stack trace, and the exception then reaches the
                // dispatcher's error handler, which logs it and converts it into a fault.
                throw;
            }

            // TResponseType is constrained to the class BaseResponse, so default here is null.
            return default;
        }
    }

    /// <summary>
    /// Returns the id of the process that hosts this service.
    /// </summary>
    private static PingResponse Ping()
    {
        Process currentProcess = Process.GetCurrentProcess();

        return new PingResponse { ProcessId = currentProcess.Id };
    }

    /// <summary>
    /// Inside this explicit implementation, the simple name Ping binds to the private static method
    /// above rather than to this member, so the call does not recurse.
    /// </summary>
    PingResponse IConnectorServiceBaseFunctions.Ping()
    {
        return ExecuteServiceResponseSafe<PingResponse>(Ping, "Ping");
    }

    /// <summary>
    /// The client call carries no arguments; the path and handle fixed at construction are supplied
    /// here.
    /// </summary>
    ConnectResponse IConnectorServiceBaseFunctions.ConnectApi()
    {
        return ExecuteServiceResponseSafe(() => ConnectApi(_apiPath, _targetFormHandle), "ConnectApi");
    }

    /// <summary>
    /// A null name throws, and the wrapper then logs it and either rethrows it or returns a null
    /// response.
    /// </summary>
    private FeatureRequestResponse FeatureSupported(string featureName)
    {
        if (featureName == null)
        {
            throw new ArgumentNullException(nameof(featureName));
        }

        return new FeatureRequestResponse
        {
            FeatureName = featureName,
            FeatureSupport = _featureMap.GetIsSupported(featureName)
        };
    }

    FeatureRequestResponse IConnectorServiceBaseFunctions.FeatureSupported(string connectorServiceFeatureName)
    {
        return ExecuteServiceResponseSafe(() => FeatureSupported(connectorServiceFeatureName), "FeatureSupported");
    }

    DisconnectResponse IConnectorServiceBaseFunctions.DisconnectApi()
    {
        return ExecuteServiceResponseSafe<DisconnectResponse>(DisconnectApi, "DisconnectApi");
    }

    /// <summary>
    /// Each wrapper passes its contract member name explicitly, and that string becomes MemberName
    /// on observer arguments and in the caller log.
    /// </summary>
    ProjectResponse IConnectorServiceApiFunctions.CreateProject()
    {
        return ExecuteServiceResponseSafe<ProjectResponse>(CreateProject, "CreateProject");
    }

    ProjectResponse IConnectorServiceApiFunctions.SelectProject()
    {
        return ExecuteServiceResponseSafe<ProjectResponse>(SelectProject, "SelectProject");
    }

    ProjectResponse IConnectorServiceApiFunctions.GetProject(Guid projectGuid)
    {
        return ExecuteServiceResponseSafe(() => GetProject(projectGuid), "GetProject");
    }

    /// <summary>
    /// Obsolete contract members go through the same wrapper as current ones; only the interface
    /// they belong to differs.
    /// </summary>
    ElevationResponse IConnectorServiceObsoleteApiFunctions.ImportElevationXml(long revitId, byte[] fileContent)
    {
        return ExecuteServiceResponseSafe(() => ImportElevationXml(revitId, fileContent), "ImportElevationXml");
    }

    ElevationResponse IConnectorServiceApiFunctions.ImportB2L(Guid projectGuid, byte[] fileContent)
    {
        return ExecuteServiceResponseSafe(() => ImportB2L(projectGuid, fileContent), "ImportB2L");
    }

    ElevationExportResponse IConnectorServiceApiFunctions.ExportL2B(ProjectElevation[] elevationGuids)
    {
        return ExecuteServiceResponseSafe(() => ExportL2B(elevationGuids), "ExportL2B");
    }

    ElevationResponse IConnectorServiceApiFunctions.CreateElevation(Guid projectGuid)
    {
        return ExecuteServiceResponseSafe(() => CreateElevation(projectGuid), "CreateElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.CreateElementPriceListElevation(Guid projectGuid)
    {
        return ExecuteServiceResponseSafe(() => CreateElementPriceListElevation(projectGuid),
            "CreateElementPriceListElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.GetElevation(ProjectElevation[] elevationGuids)
    {
        return ExecuteServiceResponseSafe(() => GetElevation(elevationGuids), "GetElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.EditElevation(ProjectElevation projectElevation)
    {
        return ExecuteServiceResponseSafe(() => EditElevation(projectElevation), "EditElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.CloneElevation(ProjectElevation projectElevation,
        int elevationInstancesToAdd)
    {
        return ExecuteServiceResponseSafe(() => CloneElevation(projectElevation, elevationInstancesToAdd),
            "CloneElevation");
    }

    ElevationResponse IConnectorServiceObsoleteApiFunctions.SelectElevation()
    {
        return ExecuteServiceResponseSafe<ElevationResponse>(SelectElevation, "SelectElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.SelectElevationByProject(Guid projectGuid)
    {
        return ExecuteServiceResponseSafe(() => SelectElevationByProject(projectGuid), "SelectElevationByProject");
    }

    ElevationResponse IConnectorServiceApiFunctions.DeleteElevation(ProjectElevation projectElevation)
    {
        return ExecuteServiceResponseSafe(() => DeleteElevation(projectElevation), "DeleteElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.RestoreElevation(ProjectElevation projectElevation)
    {
        return ExecuteServiceResponseSafe(() => RestoreElevation(projectElevation), "RestoreElevation");
    }

    ElevationResponse IConnectorServiceApiFunctions.SetElevationAlternative(ProjectElevation projectElevation,
        bool alternative)
    {
        return ExecuteServiceResponseSafe(() => SetElevationAlternative(projectElevation, alternative),
            "SetElevationAlternative");
    }

    ElevationInstancesResponse IConnectorServiceApiFunctions.ChangeElevationInstances(
        ProjectElevation projectElevation, int elevationInstancesToAdd, Guid[] elevationInstancesToDelete)
    {
        return ExecuteServiceResponseSafe(
            () => ChangeElevationInstances(projectElevation, elevationInstancesToAdd, elevationInstancesToDelete),
            "ChangeElevationInstances");
    }
}
