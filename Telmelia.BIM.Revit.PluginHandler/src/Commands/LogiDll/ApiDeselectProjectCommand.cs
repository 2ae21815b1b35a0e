/*
 * Clears the stored project choice for the configuration key, so the next SelectProject call goes
 * to the service's selection.
 */
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
    public sealed class ApiDeselectProjectCommand : ApiAccessingCommand {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
            IConnectorService connectorService) {
            // The service itself is not used; only the local selection repository changes.
            ApiProjectSelectionRepositorySingleton.Instance.RemoveProject(parameter.ConfigurationKey);
            return new ForwardedCommandResult(ResponseResult.Success);
        }

        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter) {
            // Offered only while a choice is stored.
            return ApiProjectSelectionRepositorySingleton.Instance.HasProject(parameter.ConfigurationKey);
        }
    }
}
