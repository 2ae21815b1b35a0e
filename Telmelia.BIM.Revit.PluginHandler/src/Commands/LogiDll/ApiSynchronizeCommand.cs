/*
 * Runs synchronization through SynchronizationUserInterfaceController and returns its result. The
 * command is offered only when the active view allows element placement and the document holds at
 * least one fenestration element that has a LogiKal origin and was created by the plugin matching
 * this configuration key.
 */
using System.Linq;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.PluginHandler.Synchronization;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
	public sealed class ApiSynchronizeCommand : ApiAccessingCommand {
		protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService) {
			SynchronizationUserInterfaceController synchronizationController =
				new SynchronizationUserInterfaceController(uiApplication: parameter.UiApplication, environmentSettings: parameter.EnvironmentSettings, environmentInformation: parameter.EnvironmentInformation,
					configurationKey: parameter.ConfigurationKey, connectorService: connectorService);

			ResponseResult synchronizationResult = synchronizationController.Synchronize();

			return new ForwardedCommandResult(synchronizationResult);
		}

		protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter) {
			var uiDocument = parameter.UiApplication.ActiveUIDocument;
			if (!ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView)) {
				return false;
			}
			
			var documentElements = FenestrationElementCollector.Collect(uiDocument?.Document);

			// Elements from other plugin configurations, or with a non-LogiKal origin, do not
			// enable the command.
			return documentElements.Where(element => element.ElementCreatorPlugin == parameter.ConfigurationKey).Select(element => element.ElementOrigin).OfType<LogiKalElementOrigin>().Any();
		}
	}
}
