/*
 * Runs a connector service in a separate process and calls it through a client channel. The first
 * Execute call goes through GetServiceChannel, which launches the process, builds the service
 * address from the same new Guid, creates the client proxy and caches its channel for later calls.
 * Execute runs the caller's function on a thread-pool task and turns WCF faults into
 * ServiceFaultException. Dispose closes the client, clears the cached channel and shuts the
 * process down, so a later Execute launches a new one.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telmelia.BIM.Revit.LogiDll.Client.Exceptions;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Client
{
    ///<summary>Wrapper for connector service.</summary>
    ///<exception cref="ArgumentNullException">Value of <paramref name="apiPath"/> is null.</exception>
    public sealed class ConnectorServiceWrapper
    {
        /// <summary>
        /// A non-null _serviceChannel means the process is running and the client is connected; the
        /// three fields are set and cleared together.
        /// </summary>
        private ConnectorServiceProcessLauncher _launcher;
        private ConnectorClient _client;
        private IConnectorService _serviceChannel;

        #region Properties

        ///<summary>Path to Logidrive API folder.</summary>
        public string ApiPath { get; }
        ///<summary>Version of Logidrive API.</summary>
        public ApiVersion ApiVersion { get; }
        ///<summary>Type of connector service.</summary>
        public ServiceType ServiceType { get; }
        ///<summary>Information about the user's culture and &quot;cultural frame of reference&quot;.</summary>
        public CultureInfo CultureInfo { get; }

        #endregion Properties

        public ConnectorServiceWrapper(string apiPath, ApiVersion apiVersion, ServiceType serviceType, CultureInfo cultureInfo)
        {
            ApiPath = apiPath ?? throw new ArgumentNullException(nameof(apiPath));
            ApiVersion = apiVersion;
            ServiceType = serviceType;
            CultureInfo = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
        }

        private IConnectorService GetServiceChannel()
        {
            if (_serviceChannel != null)
                return _serviceChannel;

            // The same Guid goes to the launcher and to the address factory, which ties the client
            // address to this process.
            var guid = Guid.NewGuid();
            _launcher = new ConnectorServiceProcessLauncher(ServiceType, guid, ApiPath, CultureInfo, ApiVersion);
            // Fails when Launch returns false or reports no process id.
            if (!_launcher.Launch(out int? processId) || !processId.HasValue)
                throw new ServiceInitException("Unable to create Api connector service.");

            var serviceAddress = new ServiceAddressFactory().CreateServiceAddress(ServiceType, guid);
            if (!new ConnectorClientFactory().TryCreateServiceProxy(serviceAddress, out _client))
            {
                // The process is stopped and the launcher dropped, while _serviceChannel stays
                // null, so the next call tries a full launch again.
                _launcher.Shutdown();
                _launcher.Dispose();
                _launcher = null;
                throw new ServiceInitException("Unable to create client to Api connector service.");
            }

            return _serviceChannel = _client.ServiceChannel;
        }

        public TResult Execute<TResult>(Func<IConnectorService, TResult> function)
        {
            if (function == null) throw new ArgumentNullException(nameof(function));

            try
            {
                // GetServiceChannel runs inside the task, so launch and connect errors surface
                // through GetResult below.
                var task = Task.Run(() => function(GetServiceChannel()));

                do
                {
                    // The loop sleeps before checking, so even a call that finishes at once
                    // returns after about one second.
                    Thread.Sleep(1000);
                } while (!task.IsCompleted && !task.IsFaulted && !task.IsCanceled);

                // GetResult rethrows the task's own exception rather than an AggregateException,
                // which lets the FaultException catch below match.
                return task.GetAwaiter().GetResult();
            }
            catch (FaultException fe)
            {
                throw new ServiceFaultException(LoggerSingleton.Instance.AddException(fe).ToString(), fe);
            }
        }

        public void Dispose()
        {
            // The address is read before the client is cleared so both log messages can show it;
            // it is empty when no client was created.
            var addressWithEndpoint = _client?.ServiceAddress?.AddressWithEndpoint ?? string.Empty;

            try
            {
                LoggerSingleton.Instance.AddMessage($"Closing connector client with address '{addressWithEndpoint}'.");
                _client?.Close();
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddException(e);
                LoggerSingleton.Instance.AddMessage($"Aborting connector client with address '{addressWithEndpoint}'.");

                // Abort is the fallback when Close throws.
                _client?.Abort();
            }
            finally
            {
                // The finally block resets the state even if Abort throws.
                _client = null;
                _serviceChannel = null;

                _launcher?.Shutdown();
                _launcher?.Dispose();
                _launcher = null;
            }
        }
    }
}
