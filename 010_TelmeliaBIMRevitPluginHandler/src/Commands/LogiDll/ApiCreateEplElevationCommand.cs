/*
 * Creates an element price list elevation in the selected project through the connector and places
 * it in the active Revit document. Apart from the creation call, it takes the same export, import
 * and cleanup path as ApiCreateElevationCommand. The result is exported to a single L2B file, read
 * back as one elevation model and created by ApiImportHandler. Any missing project, empty creation
 * result or export failure ends as Failed.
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

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

public sealed class ApiCreateEplElevationCommand : ApiAccessingCommand
{
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService)
    {
        var projectSelected = SelectProject(connectorService, parameter.ConfigurationKey, out var projectData);

        if (!projectSelected)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        // Uses the element price list variant of creation; an empty or null result means nothing
        // was created.
        var elevationResponse = connectorService.CreateElementPriceListElevation(projectData.ProjectGuid);

        if ((elevationResponse.ElevationData?.Length ?? 0) == 0)
        {
            // This will be triggered if the actual create (running behind the Revit API) was canceled.
            return new ForwardedCommandResult(Result.Failed);
        }

        // Each created elevation is mapped to its project and elevation guid pair. Any export
        // failure aborts the command.
        var exportResponse = connectorService.ExportL2B([.. elevationResponse.ElevationData.Select(elevationData => new ProjectElevation { ProjectGuid = elevationData.ProjectData.ProjectGuid, ElevationGuid = elevationData.ElevationGuid })]);

        if ((exportResponse.ElevationExportFailures?.Length ?? 0) != 0)
        {
            return new ForwardedCommandResult(Result.Failed);
        }

        // Single throws unless the export produced exactly one file.
        var filename = exportResponse.Filenames.Single();

        using var elevationImportScope = new L2BProjectImporter().ReadFromFile(filename);
        // The imported file must hold exactly one elevation model.
        var elevationModel = elevationImportScope.Content.Single();

        var importHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation);
        var result = importHandler.CreateElevation(elevationModel);

        // The temporary export file is deleted after the import handler returns.
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
        
        return new ForwardedCommandResult(result);
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
        // Available only where the active view allows element placement.
        return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication.ActiveUIDocument?.ActiveView);
    }
}
