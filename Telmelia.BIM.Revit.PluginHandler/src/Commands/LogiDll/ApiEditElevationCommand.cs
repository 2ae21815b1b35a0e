/*
 * Edits an elevation that already came from LogiKal and puts the edited result in place of the
 * selected Revit element. The user confirms an element in a dialog, and its LogiKal origin
 * supplies the project and elevation GUIDs. The connector service uses them to fetch the
 * elevation, reject it if it is locked or tied to a fabrication lot, open it for editing and
 * export it as an L2B file. The file is read into a temporary scope, and the import handler
 * replaces the element's source with the new model. IsApiAccessingCommandAvailable offers the
 * command only for a single selected element with a LogiKal origin.
 */
using System.Linq;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiEditElevationCommand : ApiAccessingCommand
    {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(
            ForwardedCommandParameter parameter,
            IConnectorService connectorService)
        {
            // Select Element
            var elementSelection = new ApiElementSelection(parameter.UiApplication.ActiveUIDocument);
            // A false result means the dialog was dismissed, which is reported as Cancel rather
            // than Failure.
            if (!elementSelection.TrySelectElement(ElementSelection.ElementSelectionExportType.Edit, out var element)) {
                // Cancel by user
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            // Only a LogiKal origin carries the GUIDs needed to look the elevation up through the
            // service.
            if (element.ElementOrigin is not LogiKalElementOrigin logiKalElementOrigin) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            var projectElevation = new ProjectElevation {
                ProjectGuid = logiKalElementOrigin.ProjectGuid,
                ElevationGuid = logiKalElementOrigin.Guid
            };

            // Elevation existence and details
            var elevationResponse = connectorService.GetElevation(new[] { projectElevation });
            // A null array and an empty one both count as not found; the ?? 0 keeps a null array
            // from throwing.
            if ((elevationResponse.ElevationData?.Length ?? 0) == 0) {
                ApiErrorDialog.ShowNotFoundMessage();
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // Single throws if the service answers the one requested elevation with more than one
            // entry.
            var elevationData = elevationResponse.ElevationData.Single();

            // Check static properties
            if (elevationData.IsLocked) {
                ApiErrorDialog.ShowEditElevationLockedMessage();
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // Blocks the edit only for instances that are both not deletable and assigned to a
            // non-empty fabrication lot; an instance with lot "A" that is still deletable does not
            // stop it.
            if (elevationData.ElevationInstanceData.Any(elevationInstanceData => {
                    return (elevationInstanceData.InstanceDeletable == false) && string.IsNullOrEmpty(elevationInstanceData.AssignedFabricationLot) == false;
                })) {
                ApiErrorDialog.ShowEditFabricationLotAnyMessage();
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // The edit request uses the GUIDs from the service's answer, not those read from the
            // element origin.
            projectElevation = new ProjectElevation {
                ProjectGuid = elevationData.ProjectData.ProjectGuid,
                ElevationGuid = elevationData.ElevationGuid
            };
            var elevationEditResponse = connectorService.EditElevation(projectElevation);
            // Unlike the lookup above, an empty edit answer fails without showing a dialog.
            if ((elevationEditResponse.ElevationData?.Length ?? 0) == 0) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // Export to L2B
            var elevationExportResponse =
                connectorService.ExportL2B(elevationEditResponse.ElevationData.Select(elevationData =>
                    new ProjectElevation {
                        ProjectGuid = elevationData.ProjectData.ProjectGuid,
                        ElevationGuid = elevationData.ElevationGuid
                    }).ToArray());
            // A null failure array makes the comparison false, so only a non-empty one stops the
            // import.
            if (elevationExportResponse.ElevationExportFailures?.Length > 0) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            var filename = elevationExportResponse.Filenames.Single();
            using (var tempDirectoryScope = new L2BProjectImporter().ReadFromFile(filename)) {
                var elevationModel = tempDirectoryScope.Content.Single();
                var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings,
                    parameter.EnvironmentInformation);
                // element.Source ties the new model to the Revit element being replaced.
                var result = importHandler.ReplaceElevation(elevationModel, element.Source, parameter.UiApplication.ActiveUIDocument.Document);
                // The exported file is removed after the replacement has run, before the temporary
                // scope is disposed.
                if (System.IO.File.Exists(filename))
                    System.IO.File.Delete(filename);
                return new ForwardedCommandResult(result);
            }
        }

        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
        {
            var uiDocument = parameter.UiApplication.ActiveUIDocument;
            if (!ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView)) {
                return false;
            }

            var selectedElementIds = uiDocument?.Selection.GetElementIds();
            // Passes only when exactly one element is selected; a null document gives a null
            // count, which also fails.
            if (selectedElementIds?.Count != 1) {
                return false;
            }

            if (!FenestrationElementCollector.TryCollect(parameter.UiApplication.ActiveUIDocument.Document.GetElement(selectedElementIds.First()), out var fenestrationElement)) {
                return false;
            }

            // This is the reverse of the export command's check, so a collected element is offered
            // either for editing or for export.
            return fenestrationElement.ElementOrigin is LogiKalElementOrigin;
        }
    }
}
