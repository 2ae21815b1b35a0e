/*
 * Builds local WCF service addresses: a protocol prefix and a fixed localhost path form the server
 * part, a Guid forms the endpoint, and CreateServiceAddress joins them into a ServiceAddress.
 */
using System;

namespace Telmelia.BIM.Revit.LogiDll.Shared
{
    public sealed class ServiceAddressFactory
    {
        public static string GetServicePrefix(ServiceType serviceType)
        {
            return serviceType switch
            {
                ServiceType.NetPipe => "net.pipe://",
                ServiceType.NetTcp => "net.tcp://",
                _ => throw new ArgumentOutOfRangeException(nameof(serviceType), serviceType, null),
            };
        }

        public string GetServiceAddress(ServiceType serviceType)
        {
            return GetServicePrefix(serviceType) + @"localhost/TelmeliaRevitAPIService/";
        }

        public string GetServiceEndpoint(Guid endpointTag)
        {
            // Format "N" gives 32 hex digits with no hyphens or braces, so the endpoint is a
            // single path segment.
            return endpointTag.ToString("N");
        }

        public ServiceAddress CreateServiceAddress(ServiceType serviceType, Guid endpointTag)
        {
            var address = GetServiceAddress(serviceType);
            var endpoint = GetServiceEndpoint(endpointTag);

            return new ServiceAddress(serviceType, address, endpoint);
        }
    }
}
