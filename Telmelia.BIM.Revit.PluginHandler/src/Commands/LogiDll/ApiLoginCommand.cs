/*
 * Forwarded command that logs in to the API for the command's configuration key through the shared
 * service bridge repository. Execute derives a culture from the Revit application language and
 * passes it, together with the TCP flag and API path from the settings, to Login. The connector
 * that Login returns is discarded, and its boolean result maps to Succeeded or Failed.
 */
using System;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiLoginCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            //Get Culture Info
            var cultureInfo = LanguageTypeConverter.ToCultureInfo(parameter.UiApplication.Application.Language);

            //Welche Api wird verwendet?
            var isTcpConnection = parameter.EnvironmentSettings.ApiUseTcpConnection;

            //Welcher Pfad wird verwendet?
            var apiPath = parameter.EnvironmentSettings.ApiPath;

            //Login Api
            var login = ApiServiceBridgeRepositorySingleton.Instance.Login(parameter.ConfigurationKey, cultureInfo,
                isTcpConnection, apiPath, out _);

            // Login also returns true when a stored bridge for this key still answers a ping, so
            // running the command while already connected reports Succeeded.
            return login == false
                ? new ForwardedCommandResult(ResponseResult.Failed)
                : new ForwardedCommandResult(ResponseResult.Succeeded);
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

            // The condition is the exact mirror of the logout command. Calling IsLoggedIn can also
            // log out a stored bridge that is no longer valid.
            return !ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey) &&
                   parameter.EnvironmentSettings.AutomaticApiLogin == false;
        }
    }
}
