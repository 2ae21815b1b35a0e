/*
 * Logs the current configuration key out of the shared API service bridge.
 */
using System;
using Autodesk.Revit.UI;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command for api logouts.
    /// </summary>
    public sealed class ApiLogoutCommand : IForwardedCommand
    {
        /// <inheritdoc />
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            ApiServiceBridgeRepositorySingleton.Instance.Logout(parameter.ConfigurationKey);
            // Succeeded is returned without inspecting any outcome of the logout.
            return new ForwardedCommandResult(Result.Succeeded);
        }

        /// <inheritdoc />
        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var uiDocument = parameter.UiApplication?.ActiveUIDocument;
            if (uiDocument?.Document == null)
            {
                return false;
            }

            // Mirror of ApiLoginCommand's check: available only with an open document, an existing
            // login for this key, and automatic login switched off.
            return ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey) && !parameter.EnvironmentSettings.ApiSettings.AutomaticApiLogin;
        }
    }
}
