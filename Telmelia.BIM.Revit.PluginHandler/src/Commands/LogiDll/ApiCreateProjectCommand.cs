/*
 * Asks the connector service to create a project and reports Success only when the response
 * carries project data.
 */
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
    public sealed class ApiCreateProjectCommand : ApiAccessingCommand {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
            IConnectorService connectorService) {
            return new ForwardedCommandResult(connectorService.CreateProject().ProjectData != null
                ? ResponseResult.Success
                : ResponseResult.Error);
        }

        /// <summary>
        /// Adds no condition of its own; availability rests on the document and login checks of the
        /// base class.
        /// </summary>
        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter) {
            return true;
        }
    }
}
