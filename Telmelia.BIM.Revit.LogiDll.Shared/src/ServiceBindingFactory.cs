using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace Telmelia.BIM.Revit.LogiDll.Shared
{
    /// <summary>
    /// Subclasses choose the concrete binding settings; this base only maps a ServiceType to the
    /// matching factory method.
    /// </summary>
    public abstract class ServiceBindingFactory
    {
        /// <summary>
        /// Responsible for creating a new NetPipeBinding instance.
        /// </summary>
        /// <returns>
        /// A new named pipe binding instance.
        /// </returns>
        protected abstract System.ServiceModel.Channels.Binding CreateNetPipeBinding();

        /// <summary>
        /// Responsible for creating a new NetTcpBinding instance.
        /// </summary>
        /// <returns>
        /// A new TCP binding instance.
        /// </returns>
        protected abstract System.ServiceModel.Channels.Binding CreateNetTcpBinding();

        /// <summary>
        /// Creates a new Binding instance based on <see cref="ServiceType"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="serviceType"/> is an unknown value.
        /// </exception>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
        public System.ServiceModel.Channels.Binding CreateServiceBinding(ServiceType serviceType)
        {
            // Each call returns whatever the subclass creates, and an unknown ServiceType throws
            // before either factory method runs.
            return serviceType switch
            {
                ServiceType.NetPipe => CreateNetPipeBinding(),
                ServiceType.NetTcp => CreateNetTcpBinding(),
                _ => throw new ArgumentOutOfRangeException(nameof(serviceType), serviceType, null),
            };
        }
    }
}
