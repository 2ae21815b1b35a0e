/*
 * Lets the user pick a project through the connector and stores its guid per configuration key in
 * the process-wide ApiProjectSelectionRepository.
 */
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command to select a project.
    /// </summary>
    public sealed class ApiSelectProjectCommand : ApiAccessingCommand
    {
        /// <inheritdoc />
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
        {
            var projectResponse = connectorService.SelectProject();
            // No project data in the response returns Failed and leaves any earlier stored project
            // unchanged.
            if (projectResponse.ProjectData == null)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // SetProject overwrites an existing entry for the same configuration key.
            ApiProjectSelectionRepositorySingleton.Instance.SetProject(parameter.ConfigurationKey, projectResponse.ProjectData.ProjectGuid);
            return new ForwardedCommandResult(Result.Succeeded);
        }

        /// <inheritdoc />
        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
        {
            // Adds no condition of its own.
            return true;
        }
    }
}
