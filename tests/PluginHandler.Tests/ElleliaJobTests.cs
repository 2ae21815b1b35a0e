/*
 * Drives the plug-in's editor commands through a shared PluginSession. Each test gets a fresh
 * document with one wall and sets up StandInEditor with an archive written by EditorExport. It
 * then presses a command by its button name and checks the result, where the job stopped, the
 * editor's arguments and the families left in the document. The edit test first places an element
 * itself through the family generator that the new-element job uses, and then edits it.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// The ELLELIA jobs: the plug-in starts the editor, reads the archive it exports (written by 018's
    /// SimpleAsBimFileWriter) and makes families of it.
    /// </summary>
    [Collection(PluginSessionCollection.Name)]
    public sealed class ElleliaJobTests
    {
        private readonly PluginSession _session;
        private readonly Wall _wall;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on its own new document
        /// and wall.
        /// </summary>
        public ElleliaJobTests(PluginSession session)
        {
            _session = session;
            _session.NewDocument();
            _wall = _session.AddWall();
        }

        [Fact]
        public void NewElement_StartsTheEditor_ReadsItsExport_AndStopsAtTheSelectionDialog()
        {
            using (var export = new EditorExport())
            using (var editor = new StandInEditor(export.Write("Fenster 1", 2)))
            {
                // The job stops at the dialog, so the press reports Failed and stop tells where.
                Assert.Equal(Result.Failed, _session.Press("New element", out var stop));

                // The import dialog is a WPF window: under Mono the job ends at making it, before anything is placed.
                PluginSession.AssertStoppedAtWpf(stop, "SimpleAsBimCreateElevationCommand.Execute");
                // The editor's command line is read back as a map from key to value.
                var arguments = editor.Arguments;
                Assert.Equal("en-US", arguments["LANGUAGE"]);
                Assert.True(arguments.ContainsKey("ERROROUT"));
                Assert.EndsWith(".ellelia", arguments["EXPORTFILEARCHIVE"]);
                // The file would still exist if the job had not read and deleted it.
                Assert.False(File.Exists(arguments["EXPORTFILEARCHIVE"]), "The job reads the exported archive and removes it.");
                Assert.Empty(_session.Document.CollectElements<Family>());
            }
        }

        [Fact]
        public void NewElement_EditorClosedWithoutExport_IsCancelled()
        {
            // No export and exit code 1 make the job cancel without reaching any dialog.
            using (new StandInEditor(null, exitCode: 1))
            {
                Assert.Equal(Result.Cancelled, _session.Press("New element", out var stop));
                Assert.Null(stop);
            }
        }

        [Fact]
        public void EditElement_OpensTheSelectedElementInTheEditor_AndReplacesItWithTheExport()
        {
            // An element of the new-element job, as it places it once the user confirmed the dialog and clicked the wall.
            FamilyInstance placed;
            using (var export = new EditorExport())
            using (var scope = new ElleliaProjectImporter().ReadFromFile(export.Write("Fenster 1", 2)))
            {
                var elevation = scope.Content.Single();
                // The queued point answers the placement request that the provider makes, putting
                // the instance on the wall.
                _session.UiDocument.EnqueueInstancePlacement(_wall, new XYZ(5, 0, 3));
                var provider = new SimpleAsBimUserPlacementElevationWorkProvider(elevation, new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane),
                    _session.UiDocument, FamilyHostingBehavior.Wall, ElementClassification.Window, 900, false, false, false);
                new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, _session.Settings, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""))
                    .Generate(new IElevationWorkProvider[] { provider });
                placed = _session.Document.CollectElements<FamilyInstance>().Single();
            }

            // The grid the element was made from, kept on its origin; the editor must receive
            // exactly this text.
            var gridXml = Assert.IsType<SimpleAsBimElementOrigin>(FenestrationElementCollector.Collect(_session.Document).Single().ElementOrigin).GridXml;
            // Selecting the placed instance is what makes "Edit element" available.
            _session.UiDocument.Selection.SetElementIds(new[] { placed.Id });
            Assert.True(_session.IsAvailable("Edit element"));

            using (var export = new EditorExport())
            using (var editor = new StandInEditor(export.Write("Fenster 2", 1)))
            {
                Assert.Equal(Result.Succeeded, _session.Press("Edit element", out var stop));
                Assert.Null(stop);

                // The editor got the element's grid to open, and its export replaced the element.
                Assert.Equal(gridXml, editor.Input);
                var replaced = FenestrationElementCollector.Collect(_session.Document).Single();
                Assert.Equal("Fenster 2", ((FamilyInstance)replaced.Source).Symbol.FamilyName);
                // Compared to six decimal places.
                Assert.Equal(EditorExport.Width, replaced.ElementWidth, 6);
                // Only the new family remains, so the family of "Fenster 1" was removed.
                Assert.Equal(new[] { "Fenster 2" }, _session.Document.CollectElements<Family>().Select(family => family.Name));
            }
        }
    }
}
