/*
 * Uses the same flow as the plain elevation command, but asks the service for
 * CreateElementPriceListElevation for the chosen project. The resulting elevations are exported to
 * one L2B file and read into a temporary directory scope. The single model is imported into the
 * active document by ApiImportHandler. The import outcome becomes the command result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
    public sealed class ApiCreateEplElevationCommand : ApiAccessingCommand {
        protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter,
            IConnectorService connectorService) {
            if(!SelectProject(connectorService, parameter.ConfigurationKey, out ProjectData projectData)) {
                return new ForwardedCommandResult(ResponseResult.Error);
            }

            ElevationResponse elevationResponse = connectorService.CreateElementPriceListElevation(projectData.ProjectGuid);
            // Treats a null or zero-length elevation array as an error before anything is
            // exported.
            if((elevationResponse.ElevationData?.Length ?? 0) == 0) {
                return new ForwardedCommandResult(ResponseResult.Error);
            }

            ElevationExportResponse exportResponse = connectorService.ExportL2B(
                elevationResponse.ElevationData.Select(elevationData =>
                    new ProjectElevation {
                        ProjectGuid = elevationData.ProjectData.ProjectGuid,
                        ElevationGuid = elevationData.ElevationGuid
                    }).ToArray());

            // Fails only when the failure list exists and has entries; a null list passes.
            if(exportResponse.ElevationExportFailures?.Length > 0) {
                return new ForwardedCommandResult(ResponseResult.Error);
            }

            // Exactly one exported filename is expected; zero or several make Single throw.
            string filename = exportResponse.Filenames.Single();
            using(TempDirectoryScope<IReadOnlyList<ElevationModel>> temporaryDirectory =
                new L2BProjectImporter().ReadFromFile(filename)) {
                // The temporary scope must hold one model; it is disposed when the using block
                // ends.
                ElevationModel elevationModel = temporaryDirectory.Content.Single();

                ApiImportHandler apiImportHandler = new ApiImportHandler(parameter.UiApplication.ActiveUIDocument,
                    parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation);

                ResponseResult importResponseResult = apiImportHandler.CreateElevation(elevationModel);

                // Deletes the export file after the import result is known and before returning.
                if(File.Exists(filename)) {
                    File.Delete(filename);
                }

                return new ForwardedCommandResult(importResponseResult);
            }
        }

        protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter) {
            // Offered only where the active view allows element placement.
            return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication.ActiveUIDocument?.ActiveView);
        }
    }
}
