/*
 * Creates a new elevation in the selected project through the connector and places it in the
 * active Revit document. The new elevation is exported to an L2B file and read back as a single
 * elevation model. ApiImportHandler then creates it, and the export file is deleted. Every early
 * return reports Failed: when no project is selected, creation returns nothing, or any export
 * fails.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

public sealed class ApiCreateElevationCommand : ApiAccessingCommand
{
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
    {
        var projectSelected = SelectProject(connectorService, parameter.ConfigurationKey, out var projectData);

        if (!projectSelected)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        // Creation runs on the API side; an empty or null result means it produced no elevation.
        var elevationResponse = connectorService.CreateElevation(projectData.ProjectGuid);

        if ((elevationResponse.ElevationData?.Length ?? 0) == 0)
        {
            // This will be triggered if the actual create (running behind the Revit API) was canceled.
            return new ForwardedCommandResult(Result.Failed);
        }

        // Each returned elevation is mapped to its project and elevation guid pair for the export.
        // A failure on any single elevation fails the whole command.
        var exportResponse = connectorService.ExportL2B([.. elevationResponse.ElevationData.Select(elevationData => new ProjectElevation { ProjectGuid = elevationData.ProjectData.ProjectGuid, ElevationGuid = elevationData.ElevationGuid })]);

        if ((exportResponse.ElevationExportFailures?.Length ?? 0) != 0)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        // Single throws unless the export produced exactly one file.
        var filename = exportResponse.Filenames.Single();

        using var elevationImportScope = new L2BProjectImporter().ReadFromFile(filename);
        // The imported file must contain exactly one elevation model, otherwise Single throws.
        var elevationModel = elevationImportScope.Content.Single();

        var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation);
        var result = importHandler.CreateElevation(elevationModel);

        // The temporary export file is removed once the import handler has produced its result.
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        return new ForwardedCommandResult(result);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
        // Offered only when the active view allows placing elements; a missing UI document passes
        // null to the validator.
        return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication.ActiveUIDocument?.ActiveView);
    }
}
