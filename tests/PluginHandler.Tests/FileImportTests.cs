/*
 * Tests for importing elevation files into the plug-in's shared session. Each instance starts a
 * new document and gets its own temp folder, which Dispose deletes with everything written into
 * it. The first test checks that the Import file job stops at its WPF dialog under Mono. It then
 * replays what follows by hand: an L2B with two elevations, one queued wall click and one work
 * provider per elevation, then the generator. Its checks cover family names, origin GUIDs and the
 * creator plug-in. The second test places an element and asks a replacing provider with a
 * different hosting for its placement actions.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    [Collection(PluginSessionCollection.Name)]
    public sealed class FileImportTests : IDisposable
    {
        private readonly PluginSession _session;
        /// <summary>
        /// One folder per instance, named by a GUID, so parallel or repeated runs don't share
        /// files.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "PluginHandlerTests_" + Guid.NewGuid().ToString("N"));

        public FileImportTests(PluginSession session)
        {
            _session = session;
            _session.NewDocument();
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            // Recursive, so the L2B files written into the folder go with it.
            Directory.Delete(_directory, true);
        }

        /// <summary>The import's work provider for the dialog's choices; <paramref name="replace"/> is the element the elevation replaces.</summary>
        private EditElevationWorkProvider Provider(ElevationModel elevation, long? replace, ElementClassification classification, FamilyHostingBehavior hosting) =>
            new EditElevationWorkProvider(elevation, new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane), replace, classification, hosting,
                _session.Settings.SillHeightWindows, _session.UiDocument, false, false, false);

        /// <summary>
        /// Runs the generator with the session's own settings for one provider and returns its
        /// result.
        /// </summary>
        private ResponseResult Generate(EditElevationWorkProvider provider) =>
            new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""))
                .Generate(new IElevationWorkProvider[] { provider });

        [Fact]
        public void ImportFile_GeneratesAndPlacesAFamilyForEachChosenElevationOfTheL2B()
        {
            // The job starts with the (WPF) file dialog: under Mono it ends right there.
            Assert.Equal(Result.Failed, _session.Press("Import file", out var stop));
            PluginSession.AssertStoppedAtWpf(stop, "StaticCommand.Execute");

            // What it does with the file the user opens and the elevations left checked in the (WPF) import dialog,
            // whose choices default to the elevation's own: one work provider each, then the generator.
            var document = _session.Document;
            // The wall is added after the job's stop, for the clicks queued below.
            var wall = _session.AddWall();

            // The GUIDs are kept to match them later against the origins of the placed elements.
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            using (var scope = new L2BProjectImporter().ReadFromFile(L2BArchive.Write(_directory, (first, "Pos 1", 1230), (second, "Pos 2", 900))))
            {
                // Select is lazy; ToArray runs it now, so the clicks are queued one per elevation,
                // in order, before Generate consumes them.
                var providers = scope.Content.Select(elevation =>
                {
                    // The width in millimetres / 304.8 gives feet, so 1230 puts the click near X =
                    // 4.04 and 900 near X = 2.95, two different points on the wall.
                    _session.UiDocument.EnqueueInstancePlacement(wall, new XYZ(elevation.Width / 304.8, 0, 3));
                    // Null means nothing is replaced; the classification and the pin, parameter
                    // and match-placement switches come from the elevation and the session
                    // settings.
                    return new EditElevationWorkProvider(elevation, new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane), null,
                        elevation.ElementClassification, FamilyHostingBehavior.Wall, _session.Settings.SillHeightWindows, _session.UiDocument,
                        _session.Settings.PinElements, _session.Settings.TransferParameters, _session.Settings.UseMatchPlacement);
                }).ToArray();

                var result = new ElevationFamilyGenerator(document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""))
                    .Generate(providers);

                Assert.Equal(ResponseResult.Succeeded, result);
            }

            // Sorted names, so the check does not depend on the order the families are collected
            // in.
            Assert.Equal(new[] { "Pos 1", "Pos 2" }, document.CollectElements<Family>().Select(family => family.Name).OrderBy(name => name));
            var placed = FenestrationElementCollector.Collect(document).ToList();
            // Both sides are sorted, so each GUID must appear once among the placed elements
            // whatever the placement order.
            Assert.Equal(new[] { first, second }.OrderBy(guid => guid), placed.Select(element => ((LogiKalElementOrigin)element.ElementOrigin).Guid).OrderBy(guid => guid));
            Assert.All(placed, element => Assert.Equal(_session.ConfigurationKey, element.ElementCreatorPlugin));
        }

        [Fact]
        public void ImportFile_ReplacingAnElementHostedOtherwiseThanChosen_ReplacesItByTheTypeOfItsHosting()
        {
            var wall = _session.AddWall();
            using (var scope = new L2BProjectImporter().ReadFromFile(L2BArchive.Write(_directory, (Guid.NewGuid(), "Pos 1", 1230))))
            {
                var elevation = scope.Content.Single();
                _session.UiDocument.EnqueueInstancePlacement(wall, new XYZ(5, 0, 3));
                Assert.Equal(ResponseResult.Succeeded, Generate(Provider(elevation, null, ElementClassification.Window, FamilyHostingBehavior.Wall)));
                // Single throws unless the first generation left exactly one instance.
                var placed = _session.Document.CollectElements<FamilyInstance>().Single();

                // The import replacing it was given another hosting in the (WPF) dialog: the type of the element's own
                // hosting, which the provider has generated for it, replaces it.
                var provider = Provider(elevation, placed.Id.Value, ElementClassification.Window, FamilyHostingBehavior.Floor);
                // The placed element's symbol is passed in; the provider must answer with exactly
                // one action, a ReplacePlacementAction.
                Assert.IsType<ReplacePlacementAction>(Assert.Single(provider.GetPlacementActions(placed.Symbol, new WorkUnitMessenger())));
            }
        }
    }
}
