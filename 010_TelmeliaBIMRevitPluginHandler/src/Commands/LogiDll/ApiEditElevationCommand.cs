/*
 * Edits an already placed elevation of LogiKal origin and swaps the Revit element for the edited
 * result. The user picks one fenestration element. Its stored project and elevation guids are used
 * to fetch the elevation and open it for editing through the connector. The edited elevation is
 * then exported to L2B and read back as one model. ApiImportHandler replaces the selected element
 * with it, honouring the pin setting.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.Framework.Translation;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

public sealed class ApiEditElevationCommand : ApiAccessingCommand
{
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
    {
        var apiElementSelection = new ApiElementSelection(parameter.UiApplication.ActiveUIDocument);
        // Cancelling the pick returns Cancelled rather than Failed.
        if (!apiElementSelection.TrySelectElement(ElementSelectionExportType.Edit, out var fenestrationElement))
        {
            return new ForwardedCommandResult(Result.Cancelled);
        }

        // Only elements carrying LogiKal origin data have guids the API can resolve; any other
        // origin fails.
        if (fenestrationElement.ElementOrigin is not LogiKalElementOrigin logiKalElementOrigin)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        var projectElevation = new ProjectElevation { ProjectGuid = logiKalElementOrigin.ProjectGuid, ElevationGuid = logiKalElementOrigin.Guid };

        // The elevation is looked up by the guids stored on the placed element.
        var elevationResponse = connectorService.GetElevation([projectElevation]);

        if ((elevationResponse.ElevationData?.Length ?? 0) == 0)
        {
            // An element whose elevation no longer exists on the API side gets a user message
            // before failing.
            ShowNotFoundMessage();
            return new ForwardedCommandResult(Result.Failed);
        }

        // Single throws if the lookup returns more than one elevation.
        var elevationData = elevationResponse.ElevationData.Single();

        // The edit uses the guids returned by the API, not the ones read from the element.
        var projectElevationForEdit = new ProjectElevation { ProjectGuid = elevationData.ProjectData.ProjectGuid, ElevationGuid = elevationData.ElevationGuid };

        var editResponse = connectorService.EditElevation(projectElevationForEdit);

        // Even if the data should not be empty as we successfully requested it,
        // there might be scenarios where the serialized content is empty (e.g. if an error occurred on the server side).
        if ((editResponse.ElevationData?.Length ?? 0) == 0)
        {
            // This will be triggered if the actual edit or create execution (running behind the Revit API) was canceled.
            return new ForwardedCommandResult(Result.Failed);
        }

        var exportResponse = connectorService.ExportL2B([.. editResponse.ElevationData.Select(editElevationData => new ProjectElevation { ProjectGuid = editElevationData.ProjectData.ProjectGuid, ElevationGuid = editElevationData.ElevationGuid })]);

        if ((exportResponse.ElevationExportFailures?.Length ?? 0) != 0)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        var filename = exportResponse.Filenames.Single();

        using var elevationImportScope = new L2BProjectImporter().ReadFromFile(filename);
        var elevationModel = elevationImportScope.Content.Single();

        // Controls whether the replacing element is pinned after the swap.
        var isPinned = parameter.EnvironmentSettings.PinElementSettings.IsPinned;
        
        var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation);
        // Replaces the selected element's source in the active document with the imported
        // elevation model.
        var result = importHandler.ReplaceElevation(elevationModel, fenestrationElement.Source, parameter.UiApplication.ActiveUIDocument.Document, isPinned);

        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        return new ForwardedCommandResult(result);
    }

    /// <summary>
    /// Shows the message with an empty caption.
    /// </summary>
    private static void ShowError(string message)
    {
        EnhancedMessageBoxViewFactory.ShowDialog(message, string.Empty, false);
    }
    
    private static void ShowNotFoundMessage()
    {
        // Translated message shown when the lookup returns no elevation.
        var infoMessage = GlobalTranslation.Instance.Tx("Die Position konnte über die API nicht gefunden werden.", 1000, 106);
        ShowError(infoMessage);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
        var activeEditDocument = parameter.UiApplication.ActiveUIDocument;
        // Fails first on views where elements cannot be placed, including when there is no active
        // UI document.
        if (!ViewPlacementValidator.IsElementPlacementAllowed(activeEditDocument?.ActiveView))
        {
            return false;
        }

        var elementIds = activeEditDocument?.Selection.GetElementIds();
        // Requires exactly one selected element; zero or several disable the command.
        if (elementIds is not { Count: 1 })
        {
            return false;
        }

        // The selected element must be recognised as a fenestration element.
        if (!FenestrationElementCollector.TryCollect(parameter.UiApplication.ActiveUIDocument.Document.GetElement(elementIds.First()), out var fenestrationElement))
        {
            return false;
        }

        // Mirrors the origin check in Execute, so the command is offered only for elements it can
        // actually edit.
        return fenestrationElement.ElementOrigin is LogiKalElementOrigin;
    }
}
