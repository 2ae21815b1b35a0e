/*
 * Forwarded command that ends the API login for the command's configuration key by removing and
 * shutting down its stored service bridge.
 */
using System;
using Telmelia.BIM.Revit.Core;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiLogoutCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            // The boolean from Logout is ignored, so the command reports Succeeded even when no
            // login existed for the key.
            ApiServiceBridgeRepositorySingleton.Instance.Logout(parameter.ConfigurationKey);

            return new ForwardedCommandResult(ResponseResult.Succeeded);
        }

        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            if (parameter.UiApplication?.ActiveUIDocument?.Document is null)
            {
                return false;
            }

            // This is offered only while a valid bridge is stored and automatic login is off.
            return ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey) &&
                   parameter.EnvironmentSettings.AutomaticApiLogin == false;
        }
    }
}
