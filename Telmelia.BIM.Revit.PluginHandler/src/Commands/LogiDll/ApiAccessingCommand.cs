/*
 * Runs a forwarded Revit command against a connector service, handling login, project choice and
 * logout around the work of a subclass. Execute obtains the IConnectorService in one of two ways,
 * hands it to ExecuteApiAccessingCommand, and returns that result. IsCommandAvailable uses the
 * same login rule as Execute to decide whether the command is offered. SelectProject lets
 * subclasses reuse a stored project choice for the configuration key or ask the service for a new
 * one.
 */
using System;
using System.Globalization;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
	public abstract class ApiAccessingCommand : IForwardedCommand {
		public ForwardedCommandResult Execute(ForwardedCommandParameter parameter) {
			if(parameter == null) {
				throw new ArgumentNullException(nameof(parameter));
			}

			IConnectorService connectorService;
			// True when the settings ask for it or when no permanent login exists; the session
			// then lasts only for this call. With AutomaticApiLogin false and
			// ApiPermanentLoginAvailable true, an existing login is reused instead.
			bool automaticApiLogin =
				parameter.EnvironmentSettings.AutomaticApiLogin || !parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable;
			if(automaticApiLogin) {
				// The login culture follows the language of the running Revit application.
				CultureInfo cultureInfo = LanguageTypeConverter.ToCultureInfo(parameter.UiApplication.Application.Language);
				if(!ApiServiceBridgeRepositorySingleton.Instance.Login(parameter.ConfigurationKey, cultureInfo,
					parameter.EnvironmentSettings.ApiUseTcpConnection, parameter.EnvironmentSettings.ApiPath,
					out connectorService)) {
					return new ForwardedCommandResult(ResponseResult.Error);
				}
			}
			else if(!ApiServiceBridgeRepositorySingleton.Instance.TryGetLogin(parameter.ConfigurationKey,
				out connectorService)) {
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// Reached only once a connector service was obtained; both login failures return Error
			// without calling the subclass.
			ForwardedCommandResult result = ExecuteApiAccessingCommand(parameter, connectorService);

			// Only the per-call session is closed, so a permanent login stays open for later
			// commands.
			if(automaticApiLogin) {
				ApiServiceBridgeRepositorySingleton.Instance.Logout(parameter.ConfigurationKey);
			}

			return result;
		}

		public bool IsCommandAvailable(ForwardedCommandParameter parameter) {
			if(parameter == null) {
				throw new ArgumentNullException(nameof(parameter));
			}
			// Without an open document the command is hidden, whatever the login state.
			if(parameter.UiApplication?.ActiveUIDocument?.Document == null) {
				return false;
			}
			// When no session is opened per command, the command is shown only while a login for
			// this configuration key exists and a document is open.
			return (parameter.EnvironmentSettings.AutomaticApiLogin ||
				!parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable ||
				ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(parameter.ConfigurationKey)) &&
				IsApiAccessingCommandAvailable(parameter);
		}

		/// <summary>
		/// Returns true with the stored project when the service still resolves it, otherwise with
		/// the project from the service's selection; false when that selection yields no project.
		/// </summary>
		protected static bool SelectProject(IConnectorService connectorService, Guid configurationKey, out ProjectData projectData) {
			projectData = null;
			/* Das ausgewählte Projekt wird zurückgesetzt falls das Projekt nicht mehr in L2B-Projektverwaltung
			 * verfügbar ist. */
			if(ApiProjectSelectionRepositorySingleton.Instance.TryGetProject(configurationKey,
				out Guid selectedProjectGuid)) {
				ProjectResponse projectResponse = connectorService.GetProject(selectedProjectGuid);
				if(projectResponse.ProjectData != null) {
					projectData = projectResponse.ProjectData;
					return true;
				}
				// The stale choice is dropped before falling back to the selection below; the
				// project picked there is not written back by this method.
				ApiProjectSelectionRepositorySingleton.Instance.RemoveProject(configurationKey);
			}

			ProjectResponse selectResponse = connectorService.SelectProject();
			if(selectResponse.ProjectData == null) {
				return false;
			}
			projectData = selectResponse.ProjectData;
			return true;
		}

		protected static void ShowFeatureNotSupportedMessage() {
			EnhancedMessageBoxViewFactory.ShowDialog(
				TranslationSingleton.Instance.Tx("Die aktuell von Ihnen genutze Programmversion unterstützt diese Funktion nicht."));
		}

		/// <summary>
		/// Receives a connector service that is already logged in; its result is passed on by
		/// Execute unchanged.
		/// </summary>
		protected abstract ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
			IConnectorService connectorService);

		/// <summary>
		/// Evaluated only after the document and login checks pass, because of the short-circuiting
		/// &amp;&amp;.
		/// </summary>
		protected abstract bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter);
	}
}
