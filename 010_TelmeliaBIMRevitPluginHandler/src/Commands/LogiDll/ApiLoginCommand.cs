/*
 * Logs the user in to the shared API service bridge for the current configuration key, using the
 * Revit UI language as culture and the TCP flag and path from the API settings.
 */
using System;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command for api logins.
    /// </summary>
    public sealed class ApiLoginCommand : IForwardedCommand
    {
        /// <inheritdoc />
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var apiSettings = parameter.EnvironmentSettings.ApiSettings;
            var cultureInfo = LanguageTypeToCultureInfoConverter.Convert(parameter.UiApplication.Application.Language);
            // A false login result maps to Failed; the out value is discarded.
            return !ApiServiceBridgeRepositorySingleton.Instance.Login(parameter.ConfigurationKey, cultureInfo, apiSettings.ApiUseTcpConnection, apiSettings.ApiPath, out _) ? new ForwardedCommandResult(Result.Failed) : new ForwardedCommandResult(Result.Succeeded);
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

            // Offered only with an open document, while this configuration key is not logged in,
            // and when automatic login is switched off, so it is hidden whenever automatic login
            // is enabled.
            return !ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey) && !parameter.EnvironmentSettings.ApiSettings.AutomaticApiLogin;
        }
    }
}
