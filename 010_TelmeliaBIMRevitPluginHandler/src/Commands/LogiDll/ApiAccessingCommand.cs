/*
 * Runs an API-backed command inside a connector session that matches the environment settings.
 * Execute either opens a fresh session or reuses an existing login for the configuration key. It
 * then calls the subclass hook with the connector and, if it opened the session itself, logs out
 * afterwards. IsCommandAvailable applies the same session rule before asking the subclass.
 * SelectProject is a shared helper that prefers a remembered project and falls back to asking the
 * user through the connector.
 */
using System;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

public abstract class ApiAccessingCommand : IForwardedCommand
{
    /// <summary>
    /// Subclass hook, called by Execute only after a connector session is available; the returned
    /// result is passed back unchanged.
    /// </summary>
    protected abstract ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService);
    /// <summary>
    /// Subclass hook, consulted only after an open document exists and the session rule allows
    /// running.
    /// </summary>
    protected abstract bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter);

    public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
    {
        if (parameter == null) throw new ArgumentNullException(nameof(parameter));

        var apiSettings = parameter.EnvironmentSettings.ApiSettings;
        // True when each run needs its own session: automatic login is on, or permanent login is
        // unavailable. Example: automatic login off and permanent login available gives false, so
        // an existing login is reused and kept open.
        var performLogout = apiSettings.AutomaticApiLogin || !parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable;

        IConnectorService connectorService;

        if (performLogout)
        {
            var cultureInfo = LanguageTypeToCultureInfoConverter.Convert(parameter.UiApplication.Application.Language);
            // The session is opened with the culture of the Revit UI language; a failed login ends
            // the command as Failed before the hook runs.
            var result = ApiServiceBridgeRepositorySingleton.Instance.Login(parameter.ConfigurationKey, cultureInfo, apiSettings.ApiUseTcpConnection, apiSettings.ApiPath, out connectorService);
            if (!result)
            {
                return new ForwardedCommandResult(Result.Failed);
            }
        }
        else
        {
            // Without a stored login for this key the command fails rather than prompting for one.
            var result = ApiServiceBridgeRepositorySingleton.Instance.TryGetLogin(parameter.ConfigurationKey, out connectorService);
            if (!result)
            {
                return new ForwardedCommandResult(Result.Failed);
            }
        }

        var forwardedCommandResult = ExecuteApiAccessingCommand(parameter, connectorService);

        if (performLogout)
        {
            // Only a session opened by this call is closed, so a permanent login outlives the
            // command.
            ApiServiceBridgeRepositorySingleton.Instance.Logout(parameter.ConfigurationKey);
        }

        return forwardedCommandResult;
    }

    public bool IsCommandAvailable(ForwardedCommandParameter parameter)
    {
        if (parameter == null) throw new ArgumentNullException(nameof(parameter));

        // Without an open document in the active UI document the command is never offered.
        if (parameter.UiApplication?.ActiveUIDocument?.Document == null)
        {
            return false;
        }

        // When no session is opened per command, the command is offered only while a login for this
        // configuration key already exists.
        var canLoginOrIsLoggedIn = parameter
            .EnvironmentSettings
            .ApiSettings
            .AutomaticApiLogin || !parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable ||
            ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey);

        return canLoginOrIsLoggedIn && IsApiAccessingCommandAvailable(parameter);
    }

    /// <summary>
    /// Returns true with project data either from the remembered project guid or from an
    /// interactive selection. Returns false only when that selection yields no project.
    /// </summary>
    protected static bool SelectProject(IConnectorService connectorService, Guid configurationKey, out ProjectData projectData)
    {
        projectData = null;

        var projectGuidAvailable = ApiProjectSelectionRepositorySingleton.Instance.TryGetProject(configurationKey, out var projectGuid);

        if (projectGuidAvailable)
        {
            var response = connectorService.GetProject(projectGuid);
            if (response.ProjectData != null)
            {
                projectData = response.ProjectData;
                return true;
            }

            // The remembered guid no longer resolves, so it is dropped before falling back to user
            // selection.
            ApiProjectSelectionRepositorySingleton.Instance.RemoveProject(configurationKey);
        }

        var projectResponse = connectorService.SelectProject();
        if (projectResponse.ProjectData == null)
        {
            return false;
        }

        projectData = projectResponse.ProjectData;
        return true;
    }

    protected static void ShowFeatureNotSupportedMessage()
    {
        // The message is looked up through the translation service, with the German text as the
        // source key.
        var errorMessage = GlobalTranslation.Instance.Tx("Die aktuell von Ihnen genutze Programmversion unterstützt diese Funktion nicht.", 1000, 346);
        EnhancedMessageBoxViewFactory.ShowDialog(errorMessage, string.Empty, false);
    }
}
