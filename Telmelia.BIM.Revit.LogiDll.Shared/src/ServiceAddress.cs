using System;

namespace Telmelia.BIM.Revit.LogiDll.Shared
{
    /// <summary>
    /// Represents a service address that consists of 3 parts.
    /// <list type="bullet">
    /// <item><description><see cref="ServiceType"/> Service protocol.</description></item>
    /// <item><description>Service server address -- the "server" address</description></item>
    /// <item><description>Service endpoint -- the "service" address</description></item>
    /// </list>
    /// </summary>
    public sealed class ServiceAddress
    {
        /// <summary>
        /// Both strings are required; a null address or endpoint throws ArgumentNullException,
        /// while empty strings are accepted.
        /// </summary>
        public ServiceAddress(ServiceType serviceType, string address, string endpoint)
        {
            ServiceType = serviceType;
            Address = address ?? throw new ArgumentNullException(nameof(address));
            Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
        }
    
        public ServiceType ServiceType { get; }
        public string Address { get; }
        public string Endpoint { get; }

        /// <summary>
        /// Plain concatenation with no separator, so Address must end with a slash for the result
        /// to form a valid path.
        /// </summary>
        public string AddressWithEndpoint => Address + Endpoint;
    }
}
