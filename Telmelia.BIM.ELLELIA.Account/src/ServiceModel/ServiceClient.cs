/*
 * Configures the WCF binding and credentials for the update service channel and owns its cleanup.
 * ServiceChannel builds the factory and channel under a lock on first use, and Dispose closes or
 * aborts the channel and disposes the factory under the same lock.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Telmelia.BIM.ELLELIA.Account.ServiceModel
{
    /// <summary>
    /// Wraps a WCF channel to the update service; the channel and factory are built on the first
    /// ServiceChannel access and reused afterwards.
    /// </summary>
    public sealed class ServiceClient : IDisposable
    {
        private readonly string _endpointAddress;
        /// <summary>
        /// Falls back to a fixed default user name and password when none are given; Init copies
        /// these into the factory.
        /// </summary>
        private readonly ClientCredentials _clientCredentials;
        /// <summary>
        /// Guards channel creation and teardown so Init and Dispose never work on a half-built or
        /// half-released pair.
        /// </summary>
        private readonly object _syncLockObject = new object();

        /// <summary>
        /// Kept only so Dispose can release it; the channel makes the actual calls.
        /// </summary>
        private IChannelFactory<BimUpdateService.IBimUpdateService>? _channelFactory;

        private BimUpdateService.IBimUpdateService? _serviceChannel;
        private bool _disposed;

        /// <summary>
        /// Each get calls Init, which creates the factory and channel only when none exists yet.
        /// </summary>
        public BimUpdateService.IBimUpdateService ServiceChannel
        {
            get
            {
                Init();
                return _serviceChannel!;
            }
        }

        /// <summary>
        /// A null endpoint address throws; null credentials select the default pair instead.
        /// </summary>
        public ServiceClient(string endpointAddress, ClientCredentials? clientCredentials)
        {
            _endpointAddress = endpointAddress ?? throw new ArgumentNullException(nameof(endpointAddress));
            _clientCredentials = clientCredentials ?? new ClientCredentials
            {
                UserName =
                {
                    UserName = "DefaultUserName",
                    Password = "DefaultPassword"
                }
            };
        }

        /// <summary>
        /// The finalizer only marks the instance disposed; the channel and factory are released
        /// only through Dispose().
        /// </summary>
        ~ServiceClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// The null check inside the lock makes creation happen once, even when several threads
        /// read ServiceChannel at the same time.
        /// </summary>
        private void Init()
        {
            lock (_syncLockObject)
            {
                if (_serviceChannel != null)
                {
                    return;
                }

                var contract = ContractDescription.GetContract(typeof(BimUpdateService.IBimUpdateService));

                // TransportWithMessageCredential needs an https address and sends the user name
                // and password inside the SOAP message. Streamed transfer with MTOM carries large
                // binary payloads; MaxReceivedMessageSize is 2^30 bytes (1 GiB), while
                // MaxBufferSize 65536 only bounds the buffered headers in streamed mode.
                var basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.TransportWithMessageCredential)
                {
                    TransferMode = TransferMode.Streamed,
                    MessageEncoding = WSMessageEncoding.Mtom,
                    MaxBufferSize = 65536,
                    MaxReceivedMessageSize = 1073741824
                };

                var channelFactory = new ChannelFactory<BimUpdateService.IBimUpdateService>(
                    new ServiceEndpoint(
                        contract,
                        basicHttpBinding,
                        new EndpointAddress(_endpointAddress)));

                if (channelFactory.Credentials != null)
                {
                    channelFactory.Credentials.UserName.UserName = _clientCredentials.UserName.UserName;
                    channelFactory.Credentials.UserName.Password = _clientCredentials.UserName.Password;
                }

                // Both fields are assigned only after CreateChannel succeeds; if it throws, both
                // stay null and the next access tries again.
                _serviceChannel = channelFactory.CreateChannel();
                _channelFactory = channelFactory;
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; after _disposed is set, further calls return at once.
        /// </summary>
        private void Dispose(bool disposeManaged)
        {
            if (_disposed)
            {
                return;
            }

            if (disposeManaged)
            {
                lock (_syncLockObject)
                {
                    // The channel is closed before its factory is disposed, since disposing a
                    // ChannelFactory closes it along with its channels.
                    CloseChannel();

                    _serviceChannel = null;

                    ((IDisposable?)_channelFactory)?.Dispose();
                    _channelFactory = null;
                }
            }

            _disposed = true;
        }

        private void CloseChannel()
        {
            // The channel used earlier is closed here; nothing is done if none was created.
            var channelState = _serviceChannel as ICommunicationObject;

            if (channelState == null)
            {
                return;
            }

            // Close on a faulted channel throws CommunicationObjectFaultedException, so a faulted
            // channel is aborted instead.
            if (channelState.State == CommunicationState.Faulted)
            {
                channelState.Abort();
            }
            else
            {
                channelState.Close();
            }
        }
    }
}
