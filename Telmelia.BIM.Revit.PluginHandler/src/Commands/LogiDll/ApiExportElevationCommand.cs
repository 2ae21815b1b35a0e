/*
 * Sends a Revit fenestration element without a LogiKal origin to LogiKal as a new elevation and
 * places the result back in the model. After the user confirms the element, the connector's
 * support for "ImportB2L" decides the route. If it is not supported, the command fails. If it is
 * supported, a project is selected, a zipped XML description is uploaded and the new elevation is
 * opened for editing. Any other answer uses the obsolete ImportElevationXml with plain XML. Both
 * routes end in the same L2B export, file read and CreateElevation call, keyed by the exported
 * element's id.
 */
using System.IO;
using System.Linq;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiExportElevationCommand : ApiAccessingCommand
    {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(
            ForwardedCommandParameter parameter,
            IConnectorService connectorService)
        {
            // Select Element
            var elementSelection = new ApiElementSelection(parameter.UiApplication.ActiveUIDocument);
            if (!elementSelection.TrySelectElement(ElementSelection.ElementSelectionExportType.Export, out var element)) {
                // Cancel by user
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            // Only a NotSupported answer ends the command here; the other states choose between
            // the two routes below.
            var featureSupportResponse = connectorService.FeatureSupported("ImportB2L");
            if (featureSupportResponse.FeatureSupport == FeatureSupport.NotSupported) {
                return new ForwardedCommandResult(ResponseResult.Failure);
            }

            // The XML exporter receives a curtain wall builder and a generic builder; the zip
            // exporter wraps it, so both routes produce the same XML content.
            var xmlExporter = new ElevationXmlExporter<Autodesk.Revit.DB.Element>(new IElevationShapeBuilder<Autodesk.Revit.DB.Element>[] {
                new CurtainWallElevationShapeBuilder(),
                new GenericElevationShapeBuilder<Autodesk.Revit.DB.Element>()
            });
            var zipExporter = new ElevationZipExporter<Autodesk.Revit.DB.Element>(xmlExporter);
            ElevationResponse elevationResponse;
            // The same serializable element feeds both routes, and its element id is read from it
            // in the legacy branch.
            var serializableElement = new ElevationXmlElement<Autodesk.Revit.DB.Element>(element, true);
            // Any support value other than Supported and NotSupported falls through to the legacy
            // branch.
            if (featureSupportResponse.FeatureSupport == FeatureSupport.Supported) {
                if (!SelectProject(connectorService, parameter.ConfigurationKey, out var project)) {
                    return new ForwardedCommandResult(ResponseResult.Failure);
                }

                // Export to B2L
                byte[] edgesZip;
                using (var memoryStream = new MemoryStream()) {
                    // The zip is built in memory and copied into a byte array for the upload.
                    zipExporter.WriteToStream(memoryStream, [serializableElement]);
                    memoryStream.Position = 0;
                    edgesZip = memoryStream.ToArray();
                }

                var importB2LResponse = connectorService.ImportB2L(project.ProjectGuid, edgesZip);
                // No elevation data back from the upload counts as failure.
                if ((importB2LResponse.ElevationData?.Length ?? 0) == 0) {
                    return new ForwardedCommandResult(ResponseResult.Failure);
                }

                var elevationData = importB2LResponse.ElevationData.Single();
                var projectElevation = new ProjectElevation {
                    ElevationGuid = elevationData.ElevationGuid,
                    ProjectGuid = project.ProjectGuid
                };
                // The elevation just created is opened for editing, and its answer feeds the
                // shared export below.
                elevationResponse = connectorService.EditElevation(projectElevation);
            }
            else {
                var elementId = serializableElement.FenestrationElement.ElementId.Id;


                // Export to B2L
                byte[] edgesZip;
                using (var memoryStream = new MemoryStream()) {
                    // This route writes the XML exporter's output directly, without the zip
                    // wrapper used above.
                    xmlExporter.WriteToStream(memoryStream, [serializableElement]);
                    memoryStream.Position = 0;
                    edgesZip = memoryStream.ToArray();
                }

#pragma warning disable CS0618
                elevationResponse = connectorService.ImportElevationXml(elementId, edgesZip);
#pragma warning restore CS0618
            }

            // Both routes meet here; a null or empty answer from either one fails.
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

            var filename = elevationExportResponse.Filenames.Single();
            using (var tempDirectoryScope = new L2BProjectImporter().ReadFromFile(filename)) {
                var elevationModel = tempDirectoryScope.Content.Single();
                var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings,
                    parameter.EnvironmentInformation);
                // CreateElevation receives the id of the exported element together with the read
                // model.
                var result = importHandler.CreateElevation(elevationModel, element.ElementId.Id);
                // The L2B file is deleted after the import, while still inside the temporary
                // scope.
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
            if (selectedElementIds?.Count != 1) {
                return false;
            }

            if (!FenestrationElementCollector.TryCollect(parameter.UiApplication.ActiveUIDocument.Document.GetElement(selectedElementIds.First()), out var fenestrationElement)) {
                return false;
            }

            // Offered only when the single selected element has no LogiKal origin, the reverse of
            // the edit command.
            return fenestrationElement.ElementOrigin is not LogiKalElementOrigin;
        }
    }
}
