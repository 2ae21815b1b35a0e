/*
 * Runs synchronization between the model and the API and maps its boolean outcome to Succeeded or
 * Failed. The controller receives the application, environment settings and information, the
 * connector service and the configuration key. The command is offered only when the active view
 * allows element placement and the document holds at least one element with a LogiKal origin
 * created by this configuration's plugin.
 */
using System.Linq;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.PluginHandler.Synchronization;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
  public sealed class ApiSynchronizeCommand : ApiAccessingCommand
  {
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(
      ForwardedCommandParameter parameter,
      IConnectorService connectorService)
    {
      SynchronizationUserInterfaceController interfaceController = new SynchronizationUserInterfaceController(parameter.UiApplication, parameter.EnvironmentSettings, parameter.EnvironmentInformation, connectorService, parameter.ConfigurationKey);
      return new ForwardedCommandResult(interfaceController.Synchronize() ? Result.Succeeded : Result.Failed);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
      UIDocument activeUidocument = parameter.UiApplication.ActiveUIDocument;
      // Unlike the split command, this availability check does not depend on the current
      // selection; it scans all fenestration elements of the active document.
      return ViewPlacementValidator.IsElementPlacementAllowed(activeUidocument?.ActiveView) && FenestrationElementCollector.Collect(activeUidocument?.Document).Where<Core.FenestrationElements.FenestrationElement<Autodesk.Revit.DB.Element>>((System.Func<Core.FenestrationElements.FenestrationElement<Autodesk.Revit.DB.Element>, bool>) (element => element.ElementCreatorPlugin == parameter.ConfigurationKey)).Select<Core.FenestrationElements.FenestrationElement<Autodesk.Revit.DB.Element>, IElementOrigin>((System.Func<Core.FenestrationElements.FenestrationElement<Autodesk.Revit.DB.Element>, IElementOrigin>) (element => element.ElementOrigin)).OfType<LogiKalElementOrigin>().Any<LogiKalElementOrigin>();
    }
  }
}
