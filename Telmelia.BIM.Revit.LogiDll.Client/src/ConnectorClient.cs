/*
 * Builds a WCF proxy for IConnectorService from a ServiceAddress. The contract description, a
 * binding that ClientBindingFactory chooses by ServiceType, and the endpoint address are combined
 * into a ServiceEndpoint for ClientBase. The private constructor forces creation through
 * CreateConnectorClient, and the address is kept so that callers can report where the proxy
 * points.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.LogiDll.Client;

public sealed class ConnectorClient : ClientBase<IConnectorService>
{
    public static ConnectorClient CreateConnectorClient(ServiceAddress serviceAddress)
    {
        if (serviceAddress == null)
            throw new ArgumentNullException(nameof(serviceAddress));

        ContractDescription contract = ContractDescription.GetContract(typeof(IConnectorService));
        var bindingFactory = new ClientBindingFactory();
        System.ServiceModel.Channels.Binding binding = bindingFactory.CreateServiceBinding(serviceAddress.ServiceType);
        // AddressWithEndpoint is the full URI including the endpoint part, which must match what
        // the service listens on.
        EndpointAddress address = new EndpointAddress(serviceAddress.AddressWithEndpoint);

        ServiceEndpoint endpoint = new ServiceEndpoint(contract, binding, address);
        
        return new ConnectorClient(endpoint, serviceAddress);
    }

    private ConnectorClient(ServiceEndpoint endpoint, ServiceAddress serviceAddress)
        : base(endpoint)
    {
        ServiceAddress = serviceAddress;
    }

    /// <summary>
    /// Exposes ClientBase's protected Channel so that callers outside the class can invoke contract
    /// operations.
    /// </summary>
    public IConnectorService ServiceChannel => base.Channel;

    public ServiceAddress ServiceAddress { get; }
}
