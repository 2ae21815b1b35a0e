using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// The LogiKal jobs against the connector server (007, laid out where the client starts it) with the LogiKal
    /// stand-in behind it, found through a LogiKal program folder (V2: its LogiDll.dll) the settings point at.
    /// </summary>
    [Collection(PluginSessionCollection.Name)]
    public sealed class LogiKalJobTests : IDisposable
    {
        private readonly PluginSession _session;
        private readonly string _apiPath = Path.Combine(Path.GetTempPath(), "PluginHandlerTests_" + Guid.NewGuid().ToString("N"));
        private readonly Wall _wall;

        public LogiKalJobTests(PluginSession session)
        {
            _session = session;
            _session.NewDocument();
            _wall = _session.AddWall();

            Directory.CreateDirectory(_apiPath);
            var connector = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "ApiConnector"));
            File.Copy(Path.Combine(connector, "LogiKal.StandIn.dll"), Path.Combine(_apiPath, "LogiDll.dll"));

            // The settings dialog's part (WPF): the LogiKal folder, over TCP (Mono has no named pipes), logging in by hand.
            _session.Settings.ApiPath = _apiPath;
            _session.Settings.ApiUseTcpConnection = true;
            _session.Settings.AutomaticApiLogin = false;
        }

        public void Dispose()
        {
            ApiServiceBridgeRepositorySingleton.Instance.Logout(_session.ConfigurationKey);
            ApiProjectSelectionRepositorySingleton.Instance.RemoveProject(_session.ConfigurationKey);
            _session.Settings.ApiPath = string.Empty;
            _session.Settings.ApiUseTcpConnection = false;
            try
            {
                Directory.Delete(_apiPath, true);
            }
            catch (IOException)
            {
            }
        }

        private IConnectorService Service =>
            ApiServiceBridgeRepositorySingleton.Instance.TryGetLogin(_session.ConfigurationKey, out var service) ? service : throw new InvalidOperationException("Not logged in.");

        private Guid LogInWithASelectedProject()
        {
            Assert.True(Result.Succeeded == _session.Press("Log in", out var stop), stop);
            Assert.Equal(Result.Succeeded, _session.Press("Create project", out _));
            Assert.Equal(Result.Succeeded, _session.Press("Select project", out _));
            Assert.True(ApiProjectSelectionRepositorySingleton.Instance.TryGetProject(_session.ConfigurationKey, out var projectGuid));
            return projectGuid;
        }

        /// <summary>
        /// What the elevation jobs do once the user confirmed the (WPF) import dialog with its defaults: the elevation
        /// exported from LogiKal as L2B, its work provider and the family generator, with the user's click on the wall.
        /// </summary>
        private FamilyInstance Place(ElevationData elevation)
        {
            var export = Service.ExportL2B(new[] { new ProjectElevation { ProjectGuid = elevation.ProjectData.ProjectGuid, ElevationGuid = elevation.ElevationGuid } });
            using (var scope = new L2BProjectImporter().ReadFromFile(export.Filenames.Single()))
            {
                var model = scope.Content.Single();
                _session.UiDocument.EnqueueInstancePlacement(_wall, new XYZ(5, 0, 3));
                var provider = new EditElevationWorkProvider(model, new ElevationWorkSettings(model.ElevationShape, model.ElevationWorkPlane), null, model.ElementClassification,
                    FamilyHostingBehavior.Wall, _session.Settings.SillHeightWindows, _session.UiDocument, false, false, false);
                Assert.Equal(ResponseResult.Succeeded, new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings,
                    new EnvironmentInformation(null, "Telmelia BIM", "", "", "")).Generate(new IElevationWorkProvider[] { provider }));
            }

            File.Delete(export.Filenames.Single());
            return _session.Document.CollectElements<FamilyInstance>().Single();
        }

        private static Guid ElevationOf(Element element) =>
            FenestrationElementCollector.TryCollect(element, out FenestrationElement<Element> fenestrationElement) ? ((LogiKalElementOrigin)fenestrationElement.ElementOrigin).Guid : Guid.Empty;

        [Fact]
        public void LogIn_CreateAndSelectProject_LogOut()
        {
            // Without a session the LogiKal jobs are off (no automatic login).
            Assert.False(_session.IsAvailable("Create project"));

            var projectGuid = LogInWithASelectedProject();
            Assert.False(_session.IsAvailable("Log in"));
            Assert.True(_session.IsAvailable("Log out"));
            Assert.NotNull(Service.GetProject(projectGuid).ProjectData);

            Assert.Equal(Result.Succeeded, _session.Press("Deselect project", out _));
            Assert.False(ApiProjectSelectionRepositorySingleton.Instance.HasProject(_session.ConfigurationKey));

            Assert.Equal(Result.Succeeded, _session.Press("Log out", out _));
            Assert.True(_session.IsAvailable("Log in"));
            Assert.False(_session.IsAvailable("Create project"));
        }

        [Fact]
        public void WithoutLoginButtons_AJobIsOffered_AndLogsInForItself()
        {
            // A plug-in XML without Log in / Log out has no permanent login: each job opens and closes its own session.
            var parameter = new ForwardedCommandParameter(_session.ConfigurationKey, _session.UiApplication, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""),
                _session.Settings, new EnvironmentConfiguration(true, false, true), new Dictionary<string, string>());
            var job = new ApiCreateProjectCommand();

            Assert.True(job.IsCommandAvailable(parameter));
            Assert.Equal(ResponseResult.Succeeded, job.Execute(parameter).ResponseResult);
            Assert.False(ApiServiceBridgeRepositorySingleton.Instance.IsLoggedIn(_session.ConfigurationKey));
        }

        [Fact]
        public void NewElevation_IsCreatedInLogiKal_StopsAtTheImportDialog_AndIsPlacedAsFamily()
        {
            var projectGuid = LogInWithASelectedProject();

            // LogiKal creates the elevation, exports it and the job reads it; the import dialog (WPF) ends the job under Mono.
            Assert.Equal(Result.Failed, _session.Press("New elevation", out var stop));
            PluginSession.AssertStoppedAtWpf(stop, "ApiCreateElevationCommand");

            // The elevation worked with last, in the selected project.
            var elevation = Service.SelectElevationByProject(projectGuid).ElevationData.Single();
            Assert.Equal(projectGuid, elevation.ProjectData.ProjectGuid);
            var placed = Place(elevation);
            Assert.Equal(elevation.ElevationGuid, ElevationOf(placed));
            Assert.Equal(_session.ConfigurationKey, FenestrationElementCollector.Collect(_session.Document).Single().ElementCreatorPlugin);
        }

        [Fact]
        public void ImportElevations_ExportsTheChosenElevation_AndStopsAtTheImportDialog()
        {
            var projectGuid = LogInWithASelectedProject();
            var chosen = Service.CreateElevation(projectGuid).ElevationData.Single();
            var before = Directory.GetFiles(Path.GetTempPath(), "*.L2B");

            Assert.Equal(Result.Failed, _session.Press("Import elevations", out var stop));
            PluginSession.AssertStoppedAtWpf(stop, "ApiImportElevationCommand");

            // The job stopped with the L2B it had LogiKal export (V2: into the temp folder) read and not yet removed.
            var export = Directory.GetFiles(Path.GetTempPath(), "*.L2B").Except(before).Single();
            using (var scope = new L2BProjectImporter().ReadFromFile(export))
            {
                Assert.Equal(chosen.ElevationGuid, ((LogiKalElementOrigin)scope.Content.Single().ElementOrigin).Guid);
            }

            File.Delete(export);
        }

        [Fact]
        public void EditElevation_StopsAtTheElementChoice_AndTheEditedElevationReplacesThePlacedOne()
        {
            var projectGuid = LogInWithASelectedProject();
            var elevation = Service.CreateElevation(projectGuid).ElevationData.Single();
            var placed = Place(elevation);
            var oldType = placed.GetTypeId();
            _session.UiDocument.Selection.SetElementIds(new[] { placed.Id });
            Assert.True(_session.IsAvailable("Edit elevation"));

            // The job first lets the user confirm the selected element in a (WPF) dialog: under Mono it ends there.
            Assert.Equal(Result.Failed, _session.Press("Edit elevation", out var stop));
            PluginSession.AssertStoppedAtWpf(stop, "ApiEditElevationCommand");

            // Then LogiKal edits the elevation, and its export replaces every instance of the element's type.
            var projectElevation = new ProjectElevation { ProjectGuid = projectGuid, ElevationGuid = elevation.ElevationGuid };
            var edited = Service.EditElevation(projectElevation).ElevationData.Single();
            var export = Service.ExportL2B(new[] { projectElevation });
            using (var scope = new L2BProjectImporter().ReadFromFile(export.Filenames.Single()))
            {
                var result = new ApiImportHandler(_session.UiDocument, _session.ConfigurationKey, _session.Settings, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""))
                    .ReplaceElevation(scope.Content.Single(), placed, _session.Document);
                Assert.Equal(ResponseResult.Succeeded, result);
            }

            File.Delete(export.Filenames.Single());
            var replaced = _session.Document.CollectElements<FamilyInstance>().Single();
            Assert.Equal(edited.ElevationGuid, ElevationOf(replaced));
            Assert.NotEqual(oldType, replaced.GetTypeId());
            Assert.Null(_session.Document.GetElement(oldType));
        }

        [Fact]
        public void ElevationImportedAsADoor_ReplacesTheWindow_FacingAsItDid()
        {
            // A window in a wall along Y, turned by the user to face the other side.
            var wall = _session.AddWall(new XYZ(0, 20, 0));
            var environmentInformation = new EnvironmentInformation(null, "Telmelia BIM", "", "", "");
            using (var scope = new L2BProjectImporter().ReadFromFile(L2BArchive.Write(_apiPath, (Guid.NewGuid(), "Pos 1", 1230))))
            {
                var model = scope.Content.Single();
                EditElevationWorkProvider Provider(long? replace, ElementClassification classification) =>
                    new EditElevationWorkProvider(model, new ElevationWorkSettings(model.ElevationShape, model.ElevationWorkPlane), replace, classification,
                        FamilyHostingBehavior.Wall, _session.Settings.SillHeightWindows, _session.UiDocument, false, false, false);

                _session.UiDocument.EnqueueInstancePlacement(wall, new XYZ(0, 5, 3));
                Assert.Equal(ResponseResult.Succeeded, new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings, environmentInformation)
                    .Generate(new IElevationWorkProvider[] { Provider(null, ElementClassification.Window) }));
                var window = _session.Document.CollectElements<FamilyInstance>().Single();
                using (var transaction = new Transaction(_session.Document, "flip"))
                {
                    transaction.Start();
                    window.flipFacing();
                    transaction.Commit();
                }

                var facing = window.FacingOrientation;

                // Imported again (Import / Export elevation) and made a door in the (WPF) import dialog, the elevation replaces
                // the window by a new instance.
                Assert.Equal(ResponseResult.Succeeded, new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings, environmentInformation)
                    .Generate(new IElevationWorkProvider[] { Provider(window.Id.Value, ElementClassification.Door) }));
                var door = _session.Document.CollectElements<FamilyInstance>().Single();
                Assert.Equal(BuiltInCategory.OST_Doors, door.Category.BuiltInCategory);
                Assert.True(door.FacingOrientation.IsAlmostEqualTo(facing), $"{door.FacingOrientation.X}, {door.FacingOrientation.Y} instead of {facing.X}, {facing.Y}");
            }
        }
    }
}
