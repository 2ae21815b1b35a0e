/*
 * Asks the connector to create a project and reports success when project data comes back. The new
 * project is not stored in the project selection here.
 */
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

public sealed class ApiCreateProjectCommand : ApiAccessingCommand
{
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
    {
        var response = connectorService.CreateProject();
        if (response.ProjectData == null)
        {
            // This will be triggered if the actual create (running behind the Revit API) was canceled.
            return new ForwardedCommandResult(Result.Failed);
        }

        return new ForwardedCommandResult(Result.Succeeded);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
        // Once the base session and document checks pass, no further condition applies.
        return true;
    }
}
