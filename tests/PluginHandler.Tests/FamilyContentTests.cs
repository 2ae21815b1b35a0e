/*
 * Tests for the families the plug-in generates from an editor's window export, run in the shared
 * plug-in session. Each test instance starts a new document with one wall. Generate reads the
 * export file, queues a click on that wall and runs the family generator through a user-placement
 * provider. It then returns the family of the last placed fenestration element and the detail
 * curves of that element's drafting view. The tests compare these with the OBJ and DXF entries of
 * the export, which WindowExport writes and reads back from its zip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.Exchange.Tests;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// What the families hold: the new-element job, once the user confirmed its (WPF) import dialog and clicked the
    /// wall, makes the family of the editor's export (a window with a turn-tilt sash, written by 018).
    /// </summary>
    [Collection(PluginSessionCollection.Name)]
    public sealed class FamilyContentTests
    {
        private readonly PluginSession _session;
        private readonly Wall _wall;

        /// <summary>
        /// The collection shares one session across test classes, so each instance gets its own
        /// document and wall before its test runs.
        /// </summary>
        public FamilyContentTests(PluginSession session)
        {
            _session = session;
            _session.NewDocument();
            _wall = _session.AddWall();
        }

        [Fact]
        public void NewElement_FamilyHoldsTheExportsMeshes_DraftingViewItsOutsideDrawingCutsAndSwing()
        {
            using (var export = new WindowExport())
            {
                var (family, curves) = Generate(export.Write(), _session.Settings);

                var familyDocument = _session.Document.EditFamily(family);
                // Every FreeFormElement's geometry is flattened into one list, and every geometry
                // object is cast to Solid; Cast throws if any of them is not a Solid.
                var solids = new FilteredElementCollector(familyDocument).OfClass(typeof(FreeFormElement)).SelectMany(element => element.get_Geometry(new Options())).Cast<Solid>().ToList();
                // Lines starting with "f " are the face records of the OBJ entry, counted with a
                // multiline anchor; the faces of all solids together must match, so 12 face lines
                // would mean 12 faces in total.
                Assert.Equal(Regex.Matches(export.Entry("WavefrontComplete.obj"), "^f ", RegexOptions.Multiline).Count, solids.Sum(solid => solid.Faces.Size));
                // Each face maps to its material's red, green, blue and transparency; Distinct
                // drops repeats, and sorting by red fixes the order so the expected pair can be
                // written 100 before 166.
                var colors = solids.SelectMany(solid => solid.Faces).Select(face => (Material)familyDocument.GetElement(face.MaterialElementId))
                    .Select(material => (material.Color.Red, material.Color.Green, material.Color.Blue, material.Transparency)).Distinct().OrderBy(color => color.Red);
                Assert.Equal(new[] { ((byte)100, (byte)100, (byte)100, 0), ((byte)166, (byte)202, (byte)240, 61) }, colors);
                // The min and max corners of each solid's bounding box, kept separately so the
                // overall extent can be taken below.
                var (min, max) = (solids.Select(solid => solid.GetBoundingBox().Min).ToList(), solids.Select(solid => solid.GetBoundingBox().Max).ToList());
                // Revit lengths are in feet and × 304.8 turns them into millimetres, compared to 3
                // decimals; the X span over all solids must be twice the construction's width.
                Assert.Equal(2 * ExchangeConstruction.Width, (max.Max(point => point.X) - min.Min(point => point.X)) * 304.8, 3);
                Assert.Equal(ExchangeConstruction.Height, (max.Max(point => point.Z) - min.Min(point => point.Z)) * 304.8, 3);

                // The outside drawing and the outside cuts with complete glazing, as lines; the sash's swing as a leaf and an arc.
                var drawnLines = new[] { "Elevation2DBackSimpleView.dxf", "HorizontalExteriorCutComplete.dxf", "VerticalExteriorCutComplete.dxf" }
                    .Sum(file => Regex.Matches(export.Entry(file), "^\\s*0\\r?\\nLINE\\r?$", RegexOptions.Multiline).Count);
                // The regex counts DXF LINE entities: a line holding only the group code 0,
                // followed by the line LINE, with CR LF or LF endings; the one extra line is the
                // sash's leaf.
                Assert.Equal(drawnLines + 1, curves.Count(curve => curve.GeometryCurve is Line));
                Assert.Single(curves, curve => curve.GeometryCurve is Arc);
            }
        }

        [Fact]
        public void NewElement_WithoutWindowOpeningSymbols_LeavesTheSwingOut()
        {
            // The shared settings are cloned, so only the copy loses the opening symbols and the
            // session's settings stay as they were for later tests.
            var settings = (EnvironmentSettings)_session.Settings.Clone();
            settings.UseWindowOpeningSymbols = false;
            using (var export = new WindowExport())
            {
                // Both runs place a family into the same document; Generate reads the curves of
                // the last collected element, so each result belongs to its own placement.
                var (_, withSwing) = Generate(export.Write(), _session.Settings);
                var (_, withoutSwing) = Generate(export.Write(), settings);

                // Without the symbols exactly two curves are missing, the leaf line and the arc.
                Assert.Equal(withSwing.Length - 2, withoutSwing.Length);
                Assert.DoesNotContain(withoutSwing, curve => curve.GeometryCurve is Arc);
            }
        }

        /// <summary>
        /// The export's single elevation is placed by a queued click on the wall, and the newest
        /// fenestration element's family and drafting-view curves are returned.
        /// </summary>
        private (Family Family, DetailCurve[] DraftingViewCurves) Generate(string file, EnvironmentSettings settings)
        {
            using (var scope = new ElleliaProjectImporter().ReadFromFile(file))
            {
                // Single throws unless the export holds exactly one elevation.
                var elevation = scope.Content.Single();
                // The click, at (5, 0, 3) in feet on the wall, must be queued before Generate,
                // because the provider places the instance through the UI document.
                _session.UiDocument.EnqueueInstancePlacement(_wall, new XYZ(5, 0, 3));
                var provider = new SimpleAsBimUserPlacementElevationWorkProvider(elevation, new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane),
                    _session.UiDocument, FamilyHostingBehavior.Wall, ElementClassification.Window, 900, false, false, false);
                new ElevationFamilyGenerator(_session.Document, IntPtr.Zero, _session.ConfigurationKey, settings, new EnvironmentInformation(null, "Telmelia BIM", "", "", ""))
                    .Generate(new IElevationWorkProvider[] { provider });
            }

            var window = FenestrationElementCollector.Collect(_session.Document).Last();
            // The drafting view named by the element must exist; its id scopes the detail-curve
            // collector below.
            Assert.True(new DraftingViewController(_session.Document).TryGetDraftingView(window.DraftingViewIdentifier, out var view));
            return (((FamilyInstance)window.Source).Symbol.Family,
                new FilteredElementCollector(_session.Document, view.Id).OfClass(typeof(DetailCurve)).Cast<DetailCurve>().ToArray());
        }

        /// <summary>The Exchange tests' window (with its turn-tilt sash) as the editor exports it.</summary>
        private sealed class WindowExport : ExchangeConstruction
        {
            /// <summary>
            /// Write sets this field, so Entry only works after Write.
            /// </summary>
            private string _file;

            public string Write()
            {
                // A fresh 32-hex-digit GUID name per call keeps two Writes in one test from
                // overwriting each other.
                _file = Path.Combine(Directory, Guid.NewGuid().ToString("N") + ".ELLELIA");
                SimpleAsBimFileWriter.ExportToFile(_file, CreateWindow(), CrossSectionLines(), Customization, UserSettings);
                return _file;
            }

            /// <summary>The text of the file <paramref name="name"/> of the export.</summary>
            public string Entry(string name)
            {
                // The zip is opened anew on each call; Single matches the entry's bare file name
                // and throws if none or several share it.
                using (var archive = ZipFile.OpenRead(_file))
                using (var reader = new StreamReader(archive.Entries.Single(entry => entry.Name == name).Open()))
                    return reader.ReadToEnd();
            }
        }
    }
}
