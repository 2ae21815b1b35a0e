/*
 * Brings an elevation chosen in LogiKal into the active Revit document as a new element. If the
 * connector supports SelectElevationByProject, the user first picks a project and then an
 * elevation in it; otherwise the obsolete SelectElevation is used, and a NotSupported answer fails
 * at once. The chosen elevations are exported as one L2B file, read into a temporary scope and
 * created through the import handler, after which the file is deleted.
 */
using System.Linq;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiImportElevationCommand : ApiAccessingCommand
    {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
            IConnectorService connectorService)
        {
            // nameof yields the method's name as a string, so renaming the method changes the
            // feature name sent to the connector.
            var featureSupportResponse = connectorService.FeatureSupported(nameof(connectorService.SelectElevationByProject));
            if (featureSupportResponse.FeatureSupport == FeatureSupport.NotSupported) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            ElevationResponse elevationResponse;
            // Any support value other than Supported and NotSupported takes the legacy branch.
            if (featureSupportResponse.FeatureSupport == FeatureSupport.Supported) {
                if (!SelectProject(connectorService, parameter.ConfigurationKey, out var project)) {
                    return new ForwardedCommandResult(ResponseResult.Failure);
                }

                // Select Element by Project
                elevationResponse = connectorService.SelectElevationByProject(project.ProjectGuid);
            }
            else {
#pragma warning disable CS0618
                elevationResponse = connectorService.SelectElevation();
#pragma warning restore CS0618
            }

            // Null or empty data from either branch ends in Failure before any export is
            // requested.
            if ((elevationResponse.ElevationData?.Length ?? 0) == 0) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            var elevationExportResponse =
                connectorService.ExportL2B(elevationResponse.ElevationData.Select(elevationData =>
                    new ProjectElevation {
                        ProjectGuid = elevationData.ProjectData.ProjectGuid,
                        ElevationGuid = elevationData.ElevationGuid
                    }).ToArray());
            if (elevationExportResponse.ElevationExportFailures?.Length > 0) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // Single throws unless the export yields exactly one file.
            var filename = elevationExportResponse.Filenames.Single();
            using (var tempDirectoryScope = new L2BProjectImporter().ReadFromFile(filename)) {
                var elevationModel = tempDirectoryScope.Content.Single();
                // A linked model passes its link element id, for example 123456 when IsLinked is
                // true; otherwise null is passed.
                var revitLinkId = elevationModel.RevitLink.IsLinked ? (int?)elevationModel.RevitLink.ElementId : null;
                var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings,
                    parameter.EnvironmentInformation);
                var result = importHandler.CreateElevation(elevationModel, revitLinkId);
                if (System.IO.File.Exists(filename))
                    System.IO.File.Delete(filename);

                return new ForwardedCommandResult(result);
            }
        }

        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
        {
            var uiDocument = parameter.UiApplication.ActiveUIDocument;
            // Only the active view is checked, because the elevation comes from LogiKal rather
            // than from a selected element.
            return ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView);
        }
    }
}
