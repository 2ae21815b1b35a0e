/*
 * Exports one user-confirmed Revit fenestration element to the connected elevation service and
 * brings the result back as a regenerated family that replaces it. Execution runs a fixed chain:
 * the selection dialog, a support query for "ImportB2L", an upload whose form depends on that
 * support level, a check of the returned elevations, an L2B export to a file, and an import
 * through ApiImportHandler keyed to the original element id. A failed step returns Result.Failed
 * at once, while a dismissed dialog returns Result.Cancelled. Availability is checked separately
 * and requires exactly one selected fenestration element in a view that allows placement.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using FeatureSupport = Telmelia.BIM.Revit.LogiDll.Shared.Data.FeatureSupport;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command to export an element for api functions.
    /// </summary>
    public sealed class ApiExportElevationCommand : ApiAccessingCommand
    {
        /// <inheritdoc />
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
        {
            var manualElementSelection = new ApiElementSelection(parameter.UiApplication.ActiveUIDocument);
            // The dialog lists only fenestration elements that are in the current Revit selection;
            // closing it without confirming ends the command as cancelled rather than failed.
            if (!manualElementSelection.TrySelectElement(ElementSelectionExportType.Export, out var fenestrationElement))
            {
                return new ForwardedCommandResult(Result.Cancelled);
            }

            // Check whether I can support an export to LogiKal
            var featureSupport = connectorService.FeatureSupported("ImportB2L").FeatureSupport;
            // The support level decides the upload path: NotSupported stops here, Default uses the
            // project-based zip exchange below, and any other value falls through to the direct
            // XML import.
            if (featureSupport == FeatureSupport.NotSupported)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // Create B2L file and exchange it with a LogiKal model
            var elevationXmlExporter = new ElevationXmlExporter<Element>(new IElevationShapeBuilder<Element>[] { new CurtainWallElevationShapeBuilder(), new GenericElevationShapeBuilder<Element>() });
            var elevationB2LExporter = new ElevationZipExporter<Element>(elevationXmlExporter);
            var elevation = new ElevationXmlElement<Element>(fenestrationElement, true);
            ElevationResponse importResponse;
            if (featureSupport == FeatureSupport.Default)
            {
                // When SelectProject returns false nothing is uploaded and the command fails.
                if (!SelectProject(connectorService, parameter.ConfigurationKey, out var project))
                {
                    return new ForwardedCommandResult(Result.Failed);
                }

                // Create file to exchange
                using var stream = new MemoryStream();
                elevationB2LExporter.WriteToStream(stream, new[] { elevation });
                stream.Position = 0L;

                // Export function
                var exportResponse = connectorService.ImportB2L(project.ProjectGuid, stream.ToArray());
                // An upload that yields no elevation entries counts as a failure; Single below
                // then throws if the service returned more than one.
                if (exportResponse.ElevationData == null || exportResponse.ElevationData.Length == 0)
                {
                    return new ForwardedCommandResult(Result.Failed);
                }

                // Edit item
                var elevationData = exportResponse.ElevationData.Single();
                var projectElevation = new ProjectElevation { ElevationGuid = elevationData.ElevationGuid, ProjectGuid = project.ProjectGuid };
                importResponse = connectorService.EditElevation(projectElevation);
            }
            else
            {
                // The fallback path sends plain elevation XML instead of the zip and tags it with
                // the Revit element id, so no project selection is needed.
                var revitElementId = elevation.FenestrationElement.ElementId.Id;
                using var stream = new MemoryStream();
                elevationXmlExporter.WriteToStream(stream, new[] { elevation });
                stream.Position = 0L;
                importResponse = connectorService.ImportElevationXml(revitElementId, stream.ToArray());
            }

            // Both paths meet here with one response, which is checked the same way before the
            // round trip back.
            if (importResponse.ElevationData == null || importResponse.ElevationData.Length == 0)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            // Exports the whole file up to a provided file path
            var exportProjects = connectorService.ExportL2B(importResponse.ElevationData.Select(elevationData => new ProjectElevation { ProjectGuid = elevationData.ProjectData.ProjectGuid, ElevationGuid = elevationData.ElevationGuid}).ToArray());
            // Any reported export failure aborts the whole command, even if other elevations
            // exported.
            if (exportProjects.ElevationExportFailures != null && exportProjects.ElevationExportFailures.Length > 0)
            {
                return new ForwardedCommandResult(Result.Failed);
            }

            var elevationFile = exportProjects.Filenames.Single();
            using var content = new L2BProjectImporter().ReadFromFile(elevationFile);
            var elevationOriginModel = content.Content.Single();
            // The regenerated elevation is created with the originally selected element's id as
            // the element to replace, after ApiImportHandler shows its own placement dialog.
            var result = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation).CreateElevation(elevationOriginModel, fenestrationElement.ElementId.Id);
            // The exported file is removed once imported, whatever result the import returned.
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
            if (!ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView))
            {
                return false;
            }

            var selectedIds = uiDocument?.Selection.GetElementIds();
            // A null selection (no active document) or any count other than one, including an
            // empty selection, disables the command.
            if (selectedIds == null || selectedIds.Count != 1)
            {
                return false;
            }

            // Anything the collector does not recognise as a fenestration element disables the
            // command; the final check then rejects elements whose origin is a
            // LogiKalElementOrigin.
            if (!FenestrationElementCollector.TryCollect(parameter.UiApplication.ActiveUIDocument.Document.GetElement(selectedIds.First()), out var fenestrationElement))
            {
                return false;
            }

            // Only export families, that are not generated from LogiKal
            return fenestrationElement.ElementOrigin is not LogiKalElementOrigin;
        }
    }
}
