/*
 * For each test, builds an elevation named "Pos. 4" with its own Wavefront OBJ/MTL files, a DXF
 * outside drawing and a cut with two emergency signs, all written into a temp folder. Generate is
 * the shared path: it runs the generator with a wall placement, opens the family of the last
 * placed instance and returns that family's DirectShape and FreeFormElement elements. One test
 * checks how the import model setting turns the meshes into geometry. The other checks how the
 * drafting view takes the DXF colours and the emergency signs chosen in the settings. Dispose
 * deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Xunit;
using EmergencySymbol = Telmelia.BIM.Revit.Core.Environment.Settings.EmergencySymbol;

namespace Telmelia.BIM.Revit.FamilyGeneration.Tests
{
    /// <summary>A LogiKal elevation with meshes and drawings of its own, generated as a replacement places it.</summary>
    public sealed class FamilyContentTests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name keeps each test instance's files apart.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FamilyGenerationTests_" + Guid.NewGuid().ToString("N"));
        private readonly RevitScene _scene = new RevitScene();
        private readonly ElevationModel _elevation = RevitScene.CreateLogiKalElevation(Guid.NewGuid(), "Pos. 4");

        public FamilyContentTests()
        {
            // The folder must exist before File writes into it. In the OBJ text, "f -3 -2 -1" uses
            // relative indices, meaning the three vertices defined just before it. The open group
            // is therefore one triangle, next to the tetrahedron's four.
            Directory.CreateDirectory(_directory);
            // A closed tetrahedron and an open triangle (millimetres, Y up); a DXF line in red and a circle on a blue layer.
            _elevation.Wavefronts.Add(new Wavefront(new[]
            {
                File("body.obj", "mtllib body.mtl\ng closed\nusemtl Frame\nv 0 0 0\nv 1000 0 0\nv 0 2000 0\nv 0 0 100\nf 1 3 2\nf 1 2 4\nf 1 4 3\nf 2 3 4\n" +
                                 "g open\nusemtl Frame\nv 0 0 0\nv 50 0 0\nv 0 50 0\nf -3 -2 -1\n"),
                File("body.mtl", "newmtl Frame\nKd 1 0.5 0\nd 1\n"),
            }, Guid.NewGuid()));
            // Group code 62 with value 1 makes the line red (AutoCAD colour index 1), running from
            // (0,0) to (1000,0). The circle has no colour of its own, so it takes the colour of
            // its layer "Blue". Its centre is at (500,1000) and its radius is 100.
            _elevation.ElevationOutsideDrawings.PositionDrawings.Drawings.Add(File("outside.dxf", Dxf(
                "0", "LINE", "8", "0", "62", "1", "10", "0", "20", "0", "11", "1000", "21", "0", "0", "CIRCLE", "8", "Blue", "10", "500", "20", "1000", "40", "100")));
            // The cut is seen from outside with complete glazing, and it carries two sign
            // references.
            var cut = new CrossSectionInformation { ViewPerspective = ViewPerspective.Outside, CompleteGlazing = true };
            foreach (var type in new[] { EmergencySymbolType.EmergencyExitSymbolE001, EmergencySymbolType.EmergencyExitArrowUp })
            {
                var sign = new EmergencySymbolInformation(type);
                sign.Drawings.Add(File(type + ".dxf", Dxf("0", "LINE", "8", "0", "10", "0", "20", "0", "11", "10", "21", "0")));
                // Each sign is placed at (0, 3000) with a 200 x 200 box and the value 90. Its
                // drawing is one line, 10 units long.
                cut.SymbolReferences.Add(new EmergencySymbolReference(sign, new Core.ElevationModels.Location(0, 3000), 200, 200, 90));
            }
            _elevation.Cuts.Add(cut);
        }

        public void Dispose() => Directory.Delete(_directory, true);

        [Fact]
        public void Generate_DirectShapeTakesEveryMesh_TessellatedLeavesOpenMeshesOutAndSaysSo()
        {
            _scene.Settings.ImportModelType = ImportModelType.DirectShape;
            // With DirectShape, all meshes go into the one DirectShape, so the triangles add up to
            // 4 + 1 = 5.
            var meshes = Generate().OfType<DirectShape>().Single().get_Geometry(new Options()).Cast<Mesh>().ToList();
            Assert.Equal(5, meshes.Sum(mesh => mesh.NumTriangles));
            // The material of each mesh is looked up in the family document of the newest family,
            // where it keeps the MTL name "Frame".
            Assert.All(meshes, mesh => Assert.Equal("Frame", _scene.Document.EditFamily(_scene.Document.CollectElements<Family>().Last()).GetElement(mesh.MaterialElementId).Name));

            // The log is cleared so that the mesh message found below comes only from the
            // tessellated run.
            TaskDialog.ClearShownDialogs();
            _scene.Settings.ImportModelType = ImportModelType.Tessellated;
            // A second Generate in the same scene adds another family. Its returned elements live
            // in that family's document.
            var familyDocument = Generate().First().Document;
            var solid = familyDocument.CollectElements<FreeFormElement>().Single().get_Geometry(new Options()).Cast<Solid>().Single();
            // The solid has only the tetrahedron's four faces, because the open triangle cannot be
            // closed into a solid.
            Assert.Equal(4, solid.Faces.Size);
            var material = (Material)familyDocument.GetElement(solid.Faces.First().MaterialElementId);
            // The MTL colour "Kd 1 0.5 0" scales by 255 to (255, 127.5, 0), and 127.5 rounds to
            // 128.
            Assert.Equal((255, 128, 0), (material.Color.Red, material.Color.Green, material.Color.Blue));
            // The OBJ's Y axis becomes Revit's Z axis, so the 2000 mm top is at 2000 / 304.8 ≈
            // 6.562 ft.
            Assert.Equal(2000 / 304.8, solid.GetBoundingBox().Max.Z, 6);
            // The German message reports that one of the two meshes was imported.
            Assert.Contains(TaskDialog.ShownDialogs, dialog => dialog.MainInstruction.Contains("1 von 2 Netzen"));
        }

        [Fact]
        public void Generate_DraftingViewTakesTheDrawingsColoursAndOnlyTheChosenEmergencySigns()
        {
            // This setting decides which emergency signs the drafting view shows. Only E001 is
            // expected.
            _scene.Settings.EmergencySymbol = EmergencySymbol.EmergencySymbols;
            Generate();

            var view = _scene.Document.CollectElements<ViewDrafting>().Single();
            // Only detail curves owned by the drafting view are collected. Their order is expected
            // to be the DXF line, the circle and then the sign.
            var curves = new FilteredElementCollector(_scene.Document, view.Id).OfClass(typeof(DetailCurve)).Cast<DetailCurve>().ToList();
            // ColorOf gives an override colour as "r-g-b", or "none" when no valid projection line
            // colour is set.
            string ColorOf(DetailCurve curve) => view.GetElementOverrides(curve.Id).ProjectionLineColor is var color && color.IsValid
                ? $"{color.Red}-{color.Green}-{color.Blue}"
                : "none";
            // The circle appears as two blue curves, and the sign's line has no colour override.
            Assert.Equal(new[] { "255-0-0", "0-0-255", "0-0-255", "none" }, curves.Select(ColorOf));

            // The E001 sign (a line 10 long), fitted into 200 x 200 and turned upright, right of the drawing; no arrow.
            var sign = (Line)curves.Last().GeometryCurve;
            // A 10-long line scaled to fit 200 gives a factor of 20. The turn makes it vertical,
            // so the change in X is 0 and the change in Y is 200 / 304.8 ≈ 0.656 ft.
            Assert.Equal(0, sign.GetEndPoint(1).X - sign.GetEndPoint(0).X, 6);
            Assert.Equal(200 / 304.8, sign.GetEndPoint(1).Y - sign.GetEndPoint(0).Y, 6);
            // The sign starts at X = 1500 mm, that is 1000 mm of drawing width plus 500 mm.
            Assert.Equal((1000 + 500) / 304.8, sign.GetEndPoint(0).X, 6);
        }

        /// <summary>Generates the elevation's family and returns what its family document holds.</summary>
        private Element[] Generate()
        {
            // A single requirement with sill height 900, placed unpinned in the scene's wall.
            var provider = new TestWorkProvider(_elevation, new[] { new ElevationWorkRequirement(ElementClassification.Window, TemplateType.WindowWall, 900) },
                (symbol, messenger) => new[] { new WallPlacementAction(symbol, _scene.Wall, new XYZ(5, 0, 3), false) });
            Assert.Equal(ResponseResult.Succeeded, _scene.CreateGenerator().Generate(new IElevationWorkProvider[] { provider }));

            // The last instance is used because a test may call Generate more than once, and each
            // call adds a new family.
            var family = _scene.Document.CollectElements<FamilyInstance>().Last().Symbol.Family;
            var familyDocument = _scene.Document.EditFamily(family);
            // Only DirectShape and FreeFormElement elements are kept. These are the two forms the
            // import model setting can produce.
            return new FilteredElementCollector(familyDocument).Where(element => element is DirectShape || element is FreeFormElement).ToArray();
        }

        /// <summary>
        /// Writes the text to the test folder and returns an entry whose type is the extension
        /// without its dot, for example "obj" for "body.obj".
        /// </summary>
        private FileEntry File(string name, string content)
        {
            var path = Path.Combine(_directory, name);
            System.IO.File.WriteAllText(path, content);
            return new FileEntry(Path.GetExtension(name).TrimStart('.'), path);
        }

        /// <summary>A DXF file with a blue layer "Blue" and the entities given as group codes and values.</summary>
        private static string Dxf(params string[] entities) =>
            string.Join("\n", new[] { "0", "SECTION", "2", "TABLES", "0", "TABLE", "2", "LAYER", "0", "LAYER", "2", "Blue", "62", "5", "0", "ENDTAB", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES" }.Concat(entities).Concat(new[] { "0", "ENDSEC", "0", "EOF" }));
    }
}
