/*
 * Keeps at most one live API service bridge per configuration key and manages its lifecycle. On a
 * new login, Login detects the API version from the install folder and builds a TCP or native
 * connector wrapped in an ApiServiceBridge. It stores that bridge only if it answers a ping and
 * ConnectApi returns a result. TryGetLogin and IsLoggedIn drop stored entries that have stopped
 * working: TryGetLogin checks validity and pings, while IsLoggedIn checks validity only. Every
 * removal goes through Logout, which removes the entry before the bridge is disconnected and
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiServiceBridgeRepository
    {
        /// <summary>
        /// Maps a configuration key to its connected bridge. Entries are added only by a successful
        /// Login and removed only by Logout.
        /// </summary>
        private readonly Dictionary<Guid, ApiServiceBridge> _apiServiceBridgeRepository =
            new Dictionary<Guid, ApiServiceBridge>();

        /// <summary>
        /// On false, connectorService is null. A stored bridge that is invalid or fails the ping is
        /// logged out here, so the next Login builds a fresh one.
        /// </summary>
        public bool TryGetLogin(Guid configurationKey, out IConnectorService? connectorService)
        {
            connectorService = null;

            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out ApiServiceBridge? apiServiceBridge))
            {
                return false;
            }

            // A failed ping is logged and shown to the user as a message dialog inside
            // IsServiceBridgeConnected.
            if (apiServiceBridge.IsValid() && IsServiceBridgeConnected(apiServiceBridge))
            {
                connectorService = apiServiceBridge;
                return true;
            }

            Logout(configurationKey);

            return false;
        }

        public bool Login(Guid configurationKey, CultureInfo cultureInfo, bool apiUseTcpConnection,
            string apiPath,
            out IConnectorService? connectorService)
        {
            connectorService = null;

            if (cultureInfo is null)
            {
                throw new ArgumentNullException(nameof(cultureInfo));
            }

            if (apiPath is null)
            {
                throw new ArgumentNullException(nameof(apiPath));
            }

            //Login vorhanden?
            if (TryGetLogin(configurationKey, out IConnectorService? connectorServiceFromRepository))
            {
                // This pings the bridge a second time right after TryGetLogin succeeded. If that
                // ping fails, the login is dropped and false is returned without trying a new
                // connection in the same call.
                if (IsServiceBridgeConnected(connectorServiceFromRepository))
                {
                    connectorService = connectorServiceFromRepository;
                    return true;
                }

                Logout(configurationKey);
                return false;
            }

            //Version aus Api Pfad ermittlen
            if (!TryGetApiVersionFromPath(apiPath, out var apiVersion) || apiVersion == null)
            {
                LoggerSingleton.Instance.AddMessage($"The service bridge api path '{apiPath}' is invalid.");
                
                var sb = new StringBuilder();
                sb.Append(TranslationSingleton.Instance.Tx("Der API-Pfad ist nicht gültig."));
                sb.Append(Environment.NewLine);
                sb.Append(TranslationSingleton.Instance.Tx("Pfad:"));
                sb.Append(apiPath);
                
                Dialogs.EnhancedMessageBox.EnhancedMessageBoxViewFactory.ShowDialog(
                    sb.ToString(),
                    false);
                return false;
            }

            //Get Api typ
            var serviceApiType = apiUseTcpConnection ? ServiceType.Tcp : ServiceType.Native;

            //Connect Api
            var revitConnectorWrapper =
                new ConnectorServiceWrapper(apiPath, apiVersion.Value, serviceApiType, cultureInfo);

            //Get response Api Object
            var apiServiceBridge = new ApiServiceBridge(revitConnectorWrapper);

            // A bridge that fails its first ping was never stored, so it is shut down and disposed
            // here to release the wrapper.
            if (!IsServiceBridgeConnected(apiServiceBridge))
            {
                ShutdownServiceBridge(apiServiceBridge);
                return false;
            }

            // The indexer assignment stores the bridge. No working entry for the key can exist at
            // this point, because TryGetLogin returned false and removed any stale one.
            var connectApi = apiServiceBridge.ConnectApi();
            if (connectApi != null)
            {
                _apiServiceBridgeRepository[configurationKey] = apiServiceBridge;
                connectorService = apiServiceBridge;
                return true;
            }

            ShutdownServiceBridge(apiServiceBridge);
            return false;
        }

        /// <summary>
        /// This checks validity only and sends no ping, so it never shows the connection-failure
        /// dialog. A stored bridge that is no longer valid is logged out as a side effect.
        /// </summary>
        public bool IsLoggedIn(Guid configurationKey)
        {
            //Wenn kein Eintrag, dann ist man nicht eingeloggt.
            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out var apiServiceBridge))
            {
                return false;
            }

            if (apiServiceBridge.IsValid())
            {
                return true;
            }

            Logout(configurationKey);

            return false;
        }

        public bool Logout(Guid configurationKey)
        {
            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out var apiServiceBridge))
            {
                return false;
            }

            // The entry is removed before shutdown, so the key is free even if shutting down the
            // bridge fails.
            _apiServiceBridgeRepository.Remove(configurationKey);

            ShutdownServiceBridge(apiServiceBridge);

            return true;
        }

        /// <summary>
        /// A non-null ping reply counts as connected. Any exception is logged, reported to the user
        /// in a dialog, and turned into false. The base-functions parameter type lets both stored
        /// connectors and freshly built bridges be checked.
        /// </summary>
        private static bool IsServiceBridgeConnected(IConnectorServiceBaseFunctions apiServiceBridge)
        {
            try
            {
                return apiServiceBridge.Ping() is not null;
            }
            catch (Exception ex)
            {
                LoggerSingleton.Instance.AddException(ex);
                LoggerSingleton.Instance.AddMessage("The service bridge api connection failed.");
                EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die API-Verbindung ist abgebrochen."), false);
                return false;
            }
        }

        /// <summary>
        /// DisconnectApi is skipped for a bridge that is no longer valid. Exceptions from
        /// disconnecting are logged and swallowed, and Dispose runs in every case.
        /// </summary>
        private static void ShutdownServiceBridge(ApiServiceBridge apiServiceBridge)
        {
            try
            {
                if (!apiServiceBridge.IsValid())
                {
                    return;
                }

                apiServiceBridge.DisconnectApi();
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddException(e);
            }
            finally
            {
                apiServiceBridge.Dispose();
            }
        }

        /// <summary>
        /// The V3 interop library under the bin subfolder is checked first, so a folder containing
        /// both it and LogiDll.dll yields V3. A folder containing only LogiDll.dll yields V2.
        /// Neither file, or a missing folder, returns false with apiVersion left null.
        /// </summary>
        private static bool TryGetApiVersionFromPath(string apiPath, out ApiVersion? apiVersion)
        {
            apiVersion = null;

            if (!Directory.Exists(apiPath))
            {
                return false;
            }

            var serviceApiPath = Path.Combine(apiPath, "bin", "Telmelia.Lk.Api.V3.Interop.dll");
            //Check old version
            var oldProductApiPath = Path.Combine(apiPath, "LogiDll.dll");

            if (File.Exists(serviceApiPath))
            {
                apiVersion = ApiVersion.V3;
            }
            else if (File.Exists(oldProductApiPath))
            {
                apiVersion = ApiVersion.V2;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
