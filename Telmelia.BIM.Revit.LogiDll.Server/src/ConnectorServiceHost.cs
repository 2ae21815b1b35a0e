/*
 * Hosts one existing service object over WCF at the address and binding described by a
 * ServiceAddress, and exposes the lifecycle of the underlying ServiceHost as ICommunicationObject.
 * The constructor builds the host, turns on exception details in faults and adds a single
 * IConnectorService endpoint. Callers then Open it, and Close, Abort or Dispose it when done.
 * Every lifecycle member and event forwards straight to the wrapped ServiceHost.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.LogiDll.Server;

public sealed class ConnectorServiceHost<T> : ICommunicationObject, IDisposable
{
    /// <summary>
    /// Cleared by Dispose; the forwarding members dereference it, so they must not be called after
    /// disposal.
    /// </summary>
    private ServiceHost _serviceHost;
        
    public ConnectorServiceHost(ServiceAddress serviceAddress, T connectorService, string apiPath)
    {
        if (serviceAddress == null)
        {
            throw new ArgumentNullException(nameof(serviceAddress));
        }
        if (connectorService == null)
        {
            throw new ArgumentNullException(nameof(connectorService));
        }
        if (apiPath == null)
        {
            throw new ArgumentNullException(nameof(apiPath));
        }

        Uri serverHostAddress = new Uri(serviceAddress.Address);

        // Passing an instance makes this a singleton host, which WCF accepts only when the service
        // class uses InstanceContextMode.Single, as ConnectorService declares.
        _serviceHost = new ServiceHost(connectorService, serverHostAddress);
        // The binding is chosen from the address's service type, and the endpoint below is added
        // under serviceAddress.Endpoint relative to the base address.
        var binding = new ServerBindingFactory().CreateServiceBinding(serviceAddress.ServiceType);

        AddDebugBehaviorToService(_serviceHost);

        _serviceHost?.AddServiceEndpoint(typeof(IConnectorService), binding, serviceAddress.Endpoint);
    }

    /// <summary>
    /// Uses the ServiceDebugBehavior already present in the host description without a null check,
    /// then makes faults carry exception details to clients.
    /// </summary>
    private static void AddDebugBehaviorToService(ServiceHostBase serviceHost)
    {
        ServiceDebugBehavior serviceDebugBehavior = serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();

        serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
    }

    /// <summary>
    /// State and the events below read from or subscribe to the inner host directly, so handlers
    /// attached here are registered on the inner host.
    /// </summary>
    public CommunicationState State => _serviceHost.State;

    public event EventHandler Closed
    {
        add => _serviceHost.Closed += value;
        remove => _serviceHost.Closed -= value;
    }

    public event EventHandler Closing
    {
        add => _serviceHost.Closing += value;
        remove => _serviceHost.Closing -= value;
    }

    public event EventHandler Faulted
    {
        add => _serviceHost.Faulted += value;
        remove => _serviceHost.Faulted -= value;
    }

    public event EventHandler Opened
    {
        add => _serviceHost.Opened += value;
        remove => _serviceHost.Opened -= value;
    }

    public event EventHandler Opening
    {
        add => _serviceHost.Opening += value;
        remove => _serviceHost.Opening -= value;
    }

    public void Abort()
    {
        _serviceHost.Abort();
    }

    public void Close()
    {
        _serviceHost.Close();
    }

    public void Close(TimeSpan timeout)
    {
        _serviceHost.Close(timeout);
    }

    public IAsyncResult BeginClose(AsyncCallback callback, object state)
    {
        return _serviceHost.BeginClose(callback, state);
    }

    public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state)
    {
        return _serviceHost.BeginClose(timeout, callback, state);
    }

    public void EndClose(IAsyncResult result)
    {
        _serviceHost.EndClose(result);
    }

    public void Open()
    {
        _serviceHost.Open();
    }

    public void Open(TimeSpan timeout)
    {
        _serviceHost.Open(timeout);
    }

    public IAsyncResult BeginOpen(AsyncCallback callback, object state)
    {
        return _serviceHost.BeginOpen(callback, state);
    }

    public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
    {
        return _serviceHost.BeginOpen(timeout, callback, state);
    }

    public void EndOpen(IAsyncResult result)
    {
        _serviceHost.EndOpen(result);
    }

    /// <summary>
    /// A second call returns early at the null check.
    /// </summary>
    public void Dispose()
    {
        if (_serviceHost == null)
        {
            return;
        }

        ((IDisposable)_serviceHost).Dispose();

        _serviceHost = null;
    }
}
