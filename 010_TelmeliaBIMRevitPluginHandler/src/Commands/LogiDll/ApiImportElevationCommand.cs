/*
 * Imports an elevation chosen in the external elevation service into the active Revit document.
 * The "SelectElevationByProject" support level picks how it is chosen: NotSupported fails, Default
 * selects within a project from SelectProject, and any other value uses the project-less
 * SelectElevation. The chosen elevations are exported to an L2B file, one model is read from it
 * and handed to ApiImportHandler, and the file is deleted afterwards.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using FeatureSupport = Telmelia.BIM.Revit.LogiDll.Shared.Data.FeatureSupport;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command to import an element for api functions.
    /// </summary>
    public sealed class ApiImportElevationCommand : ApiAccessingCommand
    {
        /// <inheritdoc />
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
        {
            var featureSelectElevationByProject = connectorService.FeatureSupported("SelectElevationByProject").FeatureSupport;
            if (featureSelectElevationByProject == FeatureSupport.NotSupported)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // Select element from application
            ElevationResponse selectionResponse;
            if (featureSelectElevationByProject == FeatureSupport.Default)
            {
                if (!SelectProject(connectorService, parameter.ConfigurationKey, out var project))
                {
                    return new ForwardedCommandResult(Result.Failed);
                }

                // The selection is scoped by the guid of the project obtained just above.
                selectionResponse = connectorService.SelectElevationByProject(project.ProjectGuid);
            }
            else
            {
                // Obsolete, but functional and up to the current LogiKal version without replacement
                selectionResponse = connectorService.SelectElevation();
            }

            // A missing or empty selection returns Failed, not Cancelled.
            if (selectionResponse.ElevationData == null || selectionResponse.ElevationData.Length == 0)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // Exports the whole file up to a provided file path
            var exportProjects = connectorService.ExportL2B(selectionResponse.ElevationData.Select(elevationData => new ProjectElevation { ProjectGuid = elevationData.ProjectData.ProjectGuid, ElevationGuid = elevationData.ElevationGuid }).ToArray());
            // One failed elevation export aborts the import.
            if (exportProjects.ElevationExportFailures != null && exportProjects.ElevationExportFailures.Length > 0)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // Single requires the export to produce exactly one file and the file exactly one
            // elevation model; otherwise it throws.
            var elevationFile = exportProjects.Filenames.Single();
            using var content = new L2BProjectImporter().ReadFromFile(elevationFile);
            var elevationOriginModel = content.Content.Single();
            // The model's own RevitId is passed as the element to replace, so the work provider
            // receives whatever id the exported data carries.
            var result = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation).CreateElevation(elevationOriginModel, elevationOriginModel.RevitId);
            if (File.Exists(elevationFile))
            {
                File.Delete(elevationFile);
            }

            return new ForwardedCommandResult(result);
        }

        /// <inheritdoc />
        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
        {
            var uiDocument = parameter.UiApplication.ActiveUIDocument;
            // Unlike export, no selection is needed; only the active view must allow element
            // placement, with a null view passed when no document is active.
            return ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView);
        }
    }
}
