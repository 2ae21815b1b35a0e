/*
 * Application context for the server's message loop. It shows a notification-area icon with an
 * exit item, creates the connector service for the requested API version, hosts it at the given
 * address, and polls the parent process so the server shuts down when that process exits. It also
 * observes the connector service: it shows the container form and locks exit while a call runs,
 * and it closes everything when the service reports an error. Every shutdown path goes through
 * CloseConnection, which does its work at most once.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Server.Dialogs;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Server
{
    public sealed class TrayIconApplication : ApplicationContext, IObserver<ConnectorServiceArgument>
    {
        private readonly MenuItem _exitMenuItem;
        public ServiceAddress ServiceAddress { get; }

        private readonly ServiceContainerForm _serviceContainerForm;
        private readonly Process _mainProcess;

        /// <summary>
        /// Set on the first CloseConnection call, so later calls from the menu, the timer or
        /// OnError return at once.
        /// </summary>
        private bool _closing;

        private NotifyIcon _trayIcon;
        private ConnectorServiceHost<IConnectorService> _serviceHost;
        private ConnectorService _connectorService;
        private IDisposable _connectorServiceSubscription;
        private Timer _mainProcessObserver;

        public TrayIconApplication(ServiceAddress serviceAddress, string apiPath, Process mainProcess, ApiVersion apiVersion)
        {
            if(apiPath == null) throw new ArgumentNullException("apiPath");
            ServiceAddress = serviceAddress ?? throw new ArgumentNullException("serviceAddress");
            _mainProcess = mainProcess ?? throw new ArgumentNullException("mainProcess");
            
            _serviceContainerForm = new ServiceContainerForm(apiPath, "Telmelia Revit API Connector");
            MainForm = _serviceContainerForm;

            _exitMenuItem = new MenuItem(TranslationSingleton.Instance.Tx("Beenden"), delegate
            {
                CloseConnection();
            });
            _trayIcon = new NotifyIcon()
            {
                Icon = Properties.Resources.ApiConnector,
                ContextMenu = new ContextMenu(new[] { _exitMenuItem }),
                Text = "Telmelia Revit API Connector",
                Visible = true
            };

            LoggerSingleton.Instance.AddMessage("Creating connector service with address '" + ServiceAddress.AddressWithEndpoint + "'.");
            // Reading MainForm.Handle forces the form's window handle to be created here. Without
            // a handle, InvokeRequired returns false, so this lets OnNext and OnError detect calls
            // from other threads.
            _connectorService = new ConnectorServiceFactory().CreateFromApiVersion(apiPath, MainForm.Handle, apiVersion, false);
            // The subscription is made before the host opens, so no notification from an incoming
            // call can be missed.
            _connectorServiceSubscription = _connectorService.Subscribe(this);
            _serviceHost = new ConnectorServiceHost<IConnectorService>(ServiceAddress, _connectorService, apiPath);
            LoggerSingleton.Instance.AddMessage("Opening connector service with address '" + ServiceAddress.AddressWithEndpoint + "'.");
            _serviceHost.Open();

            // A Windows Forms timer ticks on the UI thread, so the HasExited check runs there
            // every 5000 ms. Shutdown therefore starts up to five seconds after the parent process
            // ends.
            _mainProcessObserver = new Timer() { Enabled = true, Interval = 5000 };
            _mainProcessObserver.Tick += OnMainProcessObserver;
        }

        private void OnMainProcessObserver(object sender, EventArgs e)
        {
            if(_mainProcess.HasExited)
            {
                CloseConnection();
            }
        }

        private void CloseConnection()
        {
            if(_closing)
            {
                return;
            }

            // Teardown runs in this order: stop polling, unsubscribe, remove the tray icon,
            // disconnect the API, then close the host.
            _closing = true;
            try
            {
                try
                {
                    if(_mainProcessObserver != null)
                    {
                        _mainProcessObserver.Enabled = false;
                        _mainProcessObserver.Tick -= OnMainProcessObserver;
                        _mainProcessObserver.Dispose();
                        _mainProcessObserver = null;
                    }

                    _connectorServiceSubscription?.Dispose();
                    _connectorServiceSubscription = null;

                    _trayIcon?.Dispose();
                    _trayIcon = null;

                    ((IConnectorService)_connectorService)?.DisconnectApi();
                    _connectorService = null;

                    if(_serviceHost != null)
                    {
                        LoggerSingleton.Instance.AddMessage("Closing connector service with address '" + ServiceAddress.AddressWithEndpoint + "'.");
                        _serviceHost.Close();
                    }
                }
                catch(Exception e)
                {
                    // If a graceful step fails, the host is aborted and the exception is rethrown.
                    // The finally block still disposes the host and ends the loop, and the outer
                    // catch then kills the process.
                    LoggerSingleton.Instance.AddException(e);
                    if(_serviceHost != null)
                    {
                        LoggerSingleton.Instance.AddMessage("Aborting connector service with address '" + ServiceAddress.AddressWithEndpoint + "'.");
                        _serviceHost.Abort();
                    }

                    throw;
                }
                finally
                {
                    if(_serviceHost != null)
                    {
                        LoggerSingleton.Instance.AddMessage("Disposing connector service with address '" + ServiceAddress.AddressWithEndpoint + "'.");
                        _serviceHost?.Dispose();
                        _serviceHost = null;
                    }

                    // ExitThread ends Application.Run in StartService, which lets Main return.
                    ExitThread();
                }
            }
            catch
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Entering locks the container form and the exit item and shows the form; Leaving hides
        /// the form and unlocks both. Invoke is synchronous, so the notifying thread waits until
        /// the UI thread has applied the change.
        /// </summary>
        public void OnNext(ConnectorServiceArgument value)
        {
            // Mono's WCF calls from a pool thread, not through the UI thread's synchronization context.
            if(_serviceContainerForm.InvokeRequired) { _serviceContainerForm.Invoke((Action)(() => OnNext(value))); return; }
            switch(value.ArgumentType)
            {
                case ConnectorServiceArgumentType.Entering:
                    _serviceContainerForm.CanClose = false;
                    _exitMenuItem.Enabled = false;
                    _serviceContainerForm.Show();
                    break;

                case ConnectorServiceArgumentType.Leaving:
                    _serviceContainerForm.Hide();
                    _exitMenuItem.Enabled = true;
                    _serviceContainerForm.CanClose = true;
                    break;

                default:
                    // Any other argument type throws, on the UI thread when the call was
                    // marshalled there.
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// Logs the error and shows the modal dialog before calling CloseConnection, so the user
        /// confirms the message before the host shuts down.
        /// </summary>
        public void OnError(Exception exception)
        {
            if(_serviceContainerForm.InvokeRequired) { _serviceContainerForm.Invoke((Action)(() => OnError(exception))); return; }
            LoggerSingleton.Instance.AddCaller();
            LoggerSingleton.Instance.AddException(exception);
            string errorDialogText = TranslationSingleton.Instance.Tx("Ein Fehler ist aufgetreten und die Verbindung wird abgebrochen.");
            new ErrorDialog(exception, errorDialogText).ShowDialog();
            CloseConnection();
        }

        /// <summary>
        /// Completion of the service stream needs no action here; shutdown is driven by the
        /// parent-process check, the exit item or OnError.
        /// </summary>
        public void OnCompleted()
        {
        }
    }
}
