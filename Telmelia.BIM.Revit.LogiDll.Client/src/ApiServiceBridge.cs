/*
 * Implements IConnectorService on the client side by handing each call to the held
 * ConnectorServiceWrapper's Execute, with a lambda that calls the operation of the same name on
 * the service channel. Every call returns whatever Execute returns, or null once Dispose has
 * cleared the wrapper, so callers must read a null response as meaning the bridge is no longer
 * usable, and can check IsValid first. Dispose disposes the wrapper and drops the reference, so
 * any later call, including a second Dispose, does nothing.
 */
using System;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.LogiDll.Client;

public sealed class ApiServiceBridge : IConnectorService
{
    /// <summary>
    /// Nullable only because Dispose clears it; the constructor rejects null, so it stays set from
    /// construction until Dispose.
    /// </summary>
    private ConnectorServiceWrapper? _connectorServiceWrapper;
    public ApiServiceBridge(ConnectorServiceWrapper connectorServiceWrapper)
    {
        _connectorServiceWrapper = connectorServiceWrapper ?? throw new ArgumentNullException(nameof(connectorServiceWrapper));
    }

    /// <summary>
    /// True from construction until Dispose, and false afterwards; it is the only way to tell a
    /// disposed bridge from a call that returned null.
    /// </summary>
    public bool IsValid()
    {
        return _connectorServiceWrapper != null;
    }

    /// <summary>
    /// Returns null after Dispose instead of throwing.
    /// </summary>
    public string? GetApiPath()
    {
        return _connectorServiceWrapper?.ApiPath;
    }

    public ApiVersion? GetApiVersion()
    {
        return _connectorServiceWrapper?.ApiVersion;
    }

    /// <summary>
    /// The wrapper is disposed before the reference is dropped, so it is released exactly once;
    /// afterwards every ?. short-circuits.
    /// </summary>
    public void Dispose()
    {
        _connectorServiceWrapper?.Dispose();
        _connectorServiceWrapper = null;
    }

    public PingResponse? Ping()
    {
        // Static lambdas capture nothing, so no closure is allocated; they suit operations that
        // take no arguments.
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.Ping());
    }

    public ConnectResponse? ConnectApi()
    {
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.ConnectApi());
    }

    public FeatureRequestResponse? FeatureSupported(string featureName)
    {
        // This lambda is not static because it captures featureName; every method with parameters
        // works the same way.
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.FeatureSupported(featureName));
    }

    public DisconnectResponse? DisconnectApi()
    {
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.DisconnectApi());
    }

    public ProjectResponse? CreateProject()
    {
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.CreateProject());
    }

    public ProjectResponse? SelectProject()
    {
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.SelectProject());
    }

    public ProjectResponse? GetProject(Guid projectGuid)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.GetProject(projectGuid));
    }

    public ElevationResponse? ImportB2L(Guid projectGuid, byte[] fileContent)
    {
        // The byte array is captured by reference, not copied, so the caller should leave it
        // unchanged until the call returns.
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.ImportB2L(projectGuid, fileContent));
    }
    
    public ElevationExportResponse? ExportL2B(ProjectElevation[] elevationGuids)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.ExportL2B(elevationGuids));
    }

    public ElevationResponse? CreateElevation(Guid projectGuid)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.CreateElevation(projectGuid));
    }

    public ElevationResponse? CreateElementPriceListElevation(Guid projectGuid)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.CreateElementPriceListElevation(projectGuid));
    }

    public ElevationResponse? GetElevation(ProjectElevation[] elevationGuids)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.GetElevation(elevationGuids));
    }

    public ElevationResponse? EditElevation(ProjectElevation projectElevation)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.EditElevation(projectElevation));
    }

    public ElevationResponse? CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd)
    {
        // The count is passed through unchecked; any range rules for elevationInstancesToAdd are
        // enforced behind the channel, not here.
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.CloneElevation(projectElevation, elevationInstancesToAdd));
    }

    public ElevationResponse? SelectElevationByProject(Guid projectGuid)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.SelectElevationByProject(projectGuid));
    }
    
    public ElevationResponse? DeleteElevation(ProjectElevation projectElevation)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.DeleteElevation(projectElevation));
    }

    public ElevationResponse? RestoreElevation(ProjectElevation projectElevation)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.RestoreElevation(projectElevation));
    }

    public ElevationResponse? SetElevationAlternative(ProjectElevation projectElevation, bool alternative)
    {
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.SetElevationAlternative(projectElevation, alternative));
    }

    public ElevationInstancesResponse? ChangeElevationInstances(ProjectElevation projectElevation, int elevationInstancesToAdd, Guid[] elevationInstancesToDelete)
    {
        // Adding instances and deleting the ones listed happen in one channel call; a null or
        // empty delete array is forwarded as given.
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.ChangeElevationInstances(projectElevation, elevationInstancesToAdd, elevationInstancesToDelete));
    }

    public ElevationResponse? ImportElevationXml(long revitId, byte[] fileContent)
    {
        // The Revit element id and the file content are forwarded unchanged; no project Guid is
        // involved.
        return _connectorServiceWrapper?.Execute(serviceChannel => serviceChannel.ImportElevationXml(revitId, fileContent));
    }

    public ElevationResponse? SelectElevation()
    {
        return _connectorServiceWrapper?.Execute(static serviceChannel => serviceChannel.SelectElevation());
    }
}
