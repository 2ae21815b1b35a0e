/*
 * Attaches the logging error handler to a service host when applied as an attribute on the service
 * class. WCF calls the three IServiceBehavior methods while the host opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Telmelia.BIM.Revit.LogiDll.Server;

public sealed class ConnectorServiceErrorHandlerApplierAttribute : Attribute, IServiceBehavior
{
    /// <summary>
    /// Only validates its arguments; no binding parameters are added.
    /// </summary>
    public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
        Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
    {
        if (serviceDescription == null)
        {
            throw new ArgumentNullException(nameof(serviceDescription));
        }
        if (serviceHostBase == null)
        {
            throw new ArgumentNullException(nameof(serviceHostBase));
        }
        if (endpoints == null)
        {
            throw new ArgumentNullException(nameof(endpoints));
        }
        if (bindingParameters == null)
        {
            throw new ArgumentNullException(nameof(bindingParameters));
        }
    }

    /// <summary>
    /// Adds a separate handler instance to each channel dispatcher, so every endpoint listener gets
    /// the logging and fault conversion. OfType keeps only the ChannelDispatcher entries from the
    /// collection of base dispatchers, because ErrorHandlers is defined on ChannelDispatcher.
    /// </summary>
    public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
        if (serviceDescription == null)
        {
            throw new ArgumentNullException(nameof(serviceDescription));
        }
        if (serviceHostBase == null)
        {
            throw new ArgumentNullException(nameof(serviceHostBase));
        }

        foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers.OfType<ChannelDispatcher>())
        {
            channelDispatcher.ErrorHandlers.Add(new ConnectorServiceErrorHandler());
        }
    }

    /// <summary>
    /// Performs no checks beyond rejecting null arguments.
    /// </summary>
    public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
        if (serviceDescription == null)
        {
            throw new ArgumentNullException(nameof(serviceDescription));
        }
        if (serviceHostBase == null)
        {
            throw new ArgumentNullException(nameof(serviceHostBase));
        }
    }
}
