/*
 * Forwarded command that asks the connected API to let the user pick a project. It stores the
 * chosen project's GUID in the shared selection repository under the command's configuration key.
 */
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiSelectProjectCommand : ApiAccessingCommand
    {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
            IConnectorService connectorService)
        {
            var openSelectDialogResponse = connectorService.SelectProject();

            var selectedProject = openSelectDialogResponse.ProjectData;
            // A response with no project data yields Failed and leaves any earlier selection for
            // this key untouched.
            if (selectedProject is null)
            {
                return new ForwardedCommandResult(ResponseResult.Failed);
            }

            var projectKey = selectedProject.ProjectGuid;

            // SetProject overwrites a previous selection, so only the most recent choice is kept
            // for each configuration key.
            ApiProjectSelectionRepositorySingleton.Instance.SetProject(parameter.ConfigurationKey, projectKey);

            return new ForwardedCommandResult(ResponseResult.Succeeded);
        }

        /// <summary>
        /// This override adds no availability condition of its own.
        /// </summary>
        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
        {
            return true;
        }
    }
}
