/*
 * Exports a turn-tilt sash window of the sample catalogue through its GDX scene, once as 3D XML
 * and once as OBJ/MTL. Both outputs are checked against the elevation's fenestration elements. The
 * XML test matches article numbers, use types, glass thickness and pane count, and keeps axis
 * points inside the elevation. The OBJ test sets RAL 7016 as the outside base colour and checks
 * the material names. It then loads the streams with ObjLoader to count groups, check face indices
 * and materials, and compare the scene's extent.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Gdx3DExport.Tests
{
    public sealed class GdxExportTests : CatalogueElevation
    {
        /// <summary>
        /// These colours are passed to ExportWaveFrontToStream. The glass colour, alpha 100
        /// included, is expected among the loaded materials, while profiles are expected to show
        /// the construction's RAL colour.
        /// </summary>
        private static readonly Color ProfileColor = Color.FromArgb(56, 62, 66);
        private static readonly Color GlassColor = Color.FromArgb(100, 166, 202, 240);

        [Fact]
        public void SashWindowIsWrittenAs3DXmlAndReadBack()
        {
            // Height 1200 comes before width 1000, in the order CreateElevation takes them.
            var construction = CreateElevation("AL70 Window", 1200, 1000, SashType.TurnTiltInsideLeft);
            var result = CreateGdx(construction, out var bridge);

            result.Export3DXmlToString(out string xml);

            // One profile per profile element of the elevation (frame, sash, glazing beads) with its
            // catalogue article, and the glazing with the catalogue's panes (4/16/4).
            var document = XDocument.Parse(xml);
            var profileElements = bridge.FenestrationElements.OfType<ProfileElement>().ToList();
            var profiles = document.Root!.Elements("PROFILE").ToList();
            // Both sides are sorted lists of article numbers, so counts must match but order does
            // not, and a repeated number counts each time.
            Assert.Equal(profileElements.Select(p => p.ArticleKey.Number).OrderBy(n => n), profiles.Select(p => (string)p.Attribute("NUMBER")).OrderBy(n => n));
            Assert.Contains(profiles, p => (string)p.Attribute("PROFILEUSETYPE") == "SASH");
            Assert.Contains(profiles, p => (string)p.Attribute("PROFILEUSETYPE") == "FRAME");
            var filling = bridge.FenestrationElements.OfType<GlassFillingElement>().Single().Filling;
            var glass = document.Root.Element("GLASS")!;
            // The thickness is compared as invariant-culture text, so the decimal separator is a
            // dot.
            Assert.Equal(filling.TotalThickness.ToString(CultureInfo.InvariantCulture), (string)glass.Element("STRUCTURE")!.Attribute("THICKNESS"));
            Assert.Equal(filling.PaneWidths.Count, glass.Elements("PANE").Count());
            // Profile axes lie in the elevation's 1000 x 1200 (LogiKal coordinates, mirrored in X).
            Assert.All(profiles.Elements("AXIS").Elements().Where(point => point.Name.LocalName.EndsWith("POINT")), point =>
            {
                // X is bounded by the width 1000 and Y by the height 1200.
                Assert.InRange(double.Parse((string)point.Attribute("X"), CultureInfo.InvariantCulture), 0, 1000);
                Assert.InRange(double.Parse((string)point.Attribute("Y"), CultureInfo.InvariantCulture), 0, 1200);
            });
        }

        [Fact]
        public void SashWindowIsWrittenAsObjMtlWithTheConstructionColoursAndLoadedBack()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1000, SashType.TurnTiltInsideLeft);
            var ral7016 = construction.ElevationGridPayload.SystemContainer.Suite.Item.Colors.Single(color => color.DisplayableName == "RAL 7016");
            Assert.True(construction.ColorSelection.TrySetColor(ColorSelectionType.BaseColorOutside, ral7016));
            var result = CreateGdx(construction, out var bridge);
            // The using declarations keep both streams open until the end of the method, past the
            // loader call.
            using var obj = new MemoryStream();
            using var mtl = new MemoryStream();

            // The MTL name Pos1 shows up in the mtllib line checked below.
            result.ExportWaveFrontToStream(obj, mtl, "Pos1", "Pos1", LogiKalSimplificationLevel.Original, ProfileColor, GlassColor);

            string objText = Encoding.UTF8.GetString(obj.ToArray());
            string mtlText = Encoding.UTF8.GetString(mtl.ToArray());
            Assert.StartsWith("mtllib Pos1.mtl\n", objText);
            // Profiles take the construction's RAL colour, panes the glass colour given.
            var rgb = ral7016.DatabaseColor.Color;
            // The material name packs R, G, B and an alpha of 255 in brackets, followed by the
            // colour's name without its space.
            Assert.Contains($"newmtl (R={rgb.R}|G={rgb.G}|B={rgb.B}|A=255)RAL7016\n", mtlText);

            Scene scene = ObjLoader.LoadSceneFromStreams(obj, mtl);

            // Each profile and pane is a group with faces; profiles have a group of outlines beside
            // them, panes none.
            var faceGroups = scene.Groups.Where(group => group.Faces.Count > 0).ToList();
            int profiles = bridge.FenestrationElements.OfType<ProfileElement>().Count();
            int panes = bridge.FenestrationElements.OfType<GlassFillingElement>().Single().Filling.PaneWidths.Count;
            // One face group is expected per profile element and one per pane width, so a filling
            // with two panes adds two groups.
            Assert.Equal(profiles + panes, faceGroups.Count);
            Assert.Equal(profiles, scene.Groups.Count(group => group.Name.StartsWith("line_")));
            // Vertex indices are relative and negative, counting back through the group's own
            // vertices: -1 is the last vertex and -Count the first.
            Assert.All(faceGroups, group => Assert.All(group.Faces, face =>
                Assert.All(face.Indices, index => Assert.InRange(index.Vertex, -group.Vertices.Count, -1))));
            // Loaded materials: the construction colour for profiles, the glass colour with its alpha.
            Assert.Contains(scene.Materials, material => material.Color.ToArgb() == Color.FromArgb(255, rgb).ToArgb());
            Assert.Contains(scene.Materials, material => material.Color.ToArgb() == GlassColor.ToArgb());
            // Every face group's material id must name one of the loaded materials.
            Assert.All(faceGroups, group => Assert.Contains(scene.Materials, material => material.Id == group.MaterialId));

            // The scene spans the elevation (1000 x 1200) and the depth of the catalogue's drawings:
            // frame 0 to 70, sash 5 to 75.
            Assert.Equal(new Vector3(1000, 1200, 75), scene.CalculateBoundingBox());
        }
    }
}
