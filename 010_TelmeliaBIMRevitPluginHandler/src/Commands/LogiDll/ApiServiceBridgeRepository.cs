/*
 * Keeps one live API connector per configuration key, creating, checking and tearing down
 * connections as needed. Login first tries to reuse a stored bridge through TryGetLogin. Otherwise
 * it detects the API version from files under the given folder, builds a bridge over TCP or HTTP,
 * pings it and connects it, and only then stores it. TryGetLogin and IsLoggedIn drop entries that
 * fail their checks by calling Logout, which removes the entry and then shuts the bridge down. A
 * lazily created static instance gives callers one shared repository.
 */
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiServiceBridgeRepository
    {
        /// <summary>
        /// Entries are added only by a successful Login and removed only by Logout, so a stored
        /// bridge has passed a ping and returned a non-null ConnectApi result.
        /// </summary>
        private readonly Dictionary<Guid, ApiServiceBridge> _apiServiceBridgeRepository =
            new Dictionary<Guid, ApiServiceBridge>();

        /// <summary>
        /// A stored bridge is returned only if it is valid and answers a ping. One failing either
        /// check is logged out, so the next lookup with this key finds nothing.
        /// </summary>
        public bool TryGetLogin(Guid configurationKey, out IConnectorService connectorService)
        {
            connectorService = null;
            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out ApiServiceBridge apiServiceBridge))
            {
                return false;
            }
            if (apiServiceBridge.IsValid() && IsServiceBridgeConnected(apiServiceBridge))
            {
                connectorService = apiServiceBridge;
                return true;
            }
            Logout(configurationKey);
            return false;
        }

        public bool Login(Guid configurationKey, CultureInfo cultureInfo, bool apiUseTcpConnection, string apiPath, out IConnectorService connectorService)
        {
            connectorService = null;
            if (cultureInfo == null)
            {
                throw new ArgumentNullException(nameof(cultureInfo));
            }
            if (apiPath == null)
            {
                throw new ArgumentNullException(nameof(apiPath));
            }

            // The reused bridge already passed a ping inside TryGetLogin. If this second ping
            // fails, the key is logged out and false is returned without building a new
            // connection, so the caller has to call Login again.
            if (TryGetLogin(configurationKey, out IConnectorService oldService))
            {
                if (IsServiceBridgeConnected(oldService))
                {
                    connectorService = oldService;
                    return true;
                }
                Logout(configurationKey);
                return false;
            }

            // When the lookup returns true it always sets a version, so the HasValue test only
            // matters if that helper changes.
            if (!TryGetApiVersionFromPath(apiPath, out ApiVersion? apiVersion) || !apiVersion.HasValue)
            {
                string message = GlobalTranslation.Instance.Tx("Der API-Pfad ist nicht gültig.", 1000, 58);
                // A null path was rejected above, so this only leaves the path line out of the
                // message for an empty string.
                if (!string.IsNullOrEmpty(apiPath))
                {
                    message += $"{Environment.NewLine}{GlobalTranslation.Instance.Tx("Pfad:", 1000, 436)} '{ apiPath }'";
                }
                LoggerSingleton.Instance.AddMessage(message, LoggerPriority.Error);
                EnhancedMessageBoxViewFactory.ShowDialog(message);
                return false;
            }

            ServiceType apiServiceType = apiUseTcpConnection ? ServiceType.TCP : ServiceType.Http;
            ApiServiceBridge apiServiceBridge =
                new ApiServiceBridge(new ConnectorServiceWrapper(apiPath, (ApiVersion)apiVersion, apiServiceType, cultureInfo));

            // The new bridge is pinged before ConnectApi. On any failure it is shut down here,
            // because it was never stored and Logout could not reach it.
            if (!IsServiceBridgeConnected(apiServiceBridge))
            {
                ShutdownServiceBridge(apiServiceBridge);
                return false;
            }

            // The key cannot be in the dictionary at this point: either it was absent, or
            // TryGetLogin removed it through Logout.
            if (apiServiceBridge.ConnectApi() != null)
            {
                _apiServiceBridgeRepository[configurationKey] = apiServiceBridge;
                connectorService = apiServiceBridge;
                return true;
            }

            ShutdownServiceBridge(apiServiceBridge);
            return false;
        }

        /// <summary>
        /// Unlike TryGetLogin, this checks only IsValid and sends no ping. It therefore shows no
        /// dialog, and a dropped connection can still count as logged in.
        /// </summary>
        public bool IsLoggedIn(Guid configurationKey)
        {
            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out ApiServiceBridge apiServiceBridge))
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
            if (!_apiServiceBridgeRepository.TryGetValue(configurationKey, out ApiServiceBridge apiServiceBridge))
            {
                return false;
            }
            _apiServiceBridgeRepository.Remove(configurationKey);
            ShutdownServiceBridge(apiServiceBridge);
            return true;
        }

        /// <summary>
        /// A null ping reply returns false quietly. Any exception also counts as disconnected, but
        /// it is logged and reported to the user in a dialog.
        /// </summary>
        private static bool IsServiceBridgeConnected(IConnectorServiceBaseFunctions apiServiceBridge)
        {
            try
            {
                return apiServiceBridge.Ping() != null;
            }
            catch (Exception exception)
            {
                LoggerSingleton.Instance.AddException(exception);
                string message = GlobalTranslation.Instance.Tx("Die API-Verbindung ist abgebrochen.", 1000, 332);
                LoggerSingleton.Instance.AddMessage(message, LoggerPriority.Error);
                EnhancedMessageBoxViewFactory.ShowDialog(message);
                return false;
            }
        }

        /// <summary>
        /// Only a valid bridge is disconnected, and disconnect errors are logged rather than
        /// thrown. The finally block disposes the bridge in every case, including when it was
        /// invalid.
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
            catch (Exception exception)
            {
                LoggerSingleton.Instance.AddException(exception);
            }
            finally
            {
                apiServiceBridge.Dispose();
            }
        }

        /// <summary>
        /// The version 3 file is checked first, so a folder holding both files gives Version3. A
        /// folder with only LogiDll.dll gives Version2, and with neither file the result is false
        /// with a null version.
        /// </summary>
        private static bool TryGetApiVersionFromPath(string apiPath, out ApiVersion? apiVersion)
        {
            apiVersion = null;
            if (!Directory.Exists(apiPath))
            {
                return false;
            }

            string version3Path = Path.Combine(apiPath, "bin", "Telmelia.Lk.Api.V3.Interop.dll");
            string version2Path = Path.Combine(apiPath, "LogiDll.dll");

            if (File.Exists(version3Path)) { apiVersion = ApiVersion.Version3; }
            else if (File.Exists(version2Path)) { apiVersion = ApiVersion.Version2; }
            else { return false; }
            return true;
        }
    }

    public static class ApiServiceBridgeRepositorySingleton
    {
        private static ApiServiceBridgeRepository _instance;

        public static ApiServiceBridgeRepository Instance
        {
            // The instance is created on first access and then reused.
            get { return _instance ?? (_instance = new ApiServiceBridgeRepository()); }
        }
    }
}
