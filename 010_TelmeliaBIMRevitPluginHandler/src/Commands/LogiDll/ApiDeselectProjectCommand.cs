using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

/// <summary>
/// Forgets the remembered project for this configuration key, so the next SelectProject call asks
/// the user again.
/// </summary>
public sealed class ApiDeselectProjectCommand : ApiAccessingCommand
{
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
    {
        ApiProjectSelectionRepositorySingleton.Instance.RemoveProject(parameter.ConfigurationKey);

        return new ForwardedCommandResult(Result.Succeeded);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
        // Offered only while a project is remembered for this configuration key.
        return ApiProjectSelectionRepositorySingleton.Instance.HasProject(parameter.ConfigurationKey);
    }
}
