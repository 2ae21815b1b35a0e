/*
 * Tests the Wavefront OBJ/MTL exchange. The sample scene is tessellated through a strategy that
 * uses a compound tessellator and is written to in-memory OBJ and MTL streams. The test checks the
 * material references in both, then reads the OBJ back as one mesh. A second test checks that the
 * reader gives each object its own vertices and that a later Read leaves earlier results
 * unchanged.
 */
using System.IO;
using System.Linq;
using System.Text;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Exchange.WaveFront.Reader;
using Telmelia.BIM.Gdx.Exchange.WaveFront.Writer;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class WavefrontTests
    {
        [Fact]
        public void SceneIsWrittenAsObjWithMaterialsAndReadBack()
        {
            var root = Scenes.Elevation(new Vector3D(100, 200, 300), out _, out _);
            // Set up as the GDX exporter does (019 FenestrationGdxResult.ExportWaveFrontToStream).
            var tesselator = new CompoundTesselator
            {
                new ProfileTesselatorPart(),
                new GlassPaneTesselatorPart { GetWireframeStrategy = _ => NoWireframe.Singleton },
            };
            // The level selector always returns Original, and the initializer maps that level to
            // the compound tessellator, so only original sections get tessellated.
            var strategy = new TesselationStrategy(_ => new[] { LogiKalSimplificationLevel.Original })
            {
                { LogiKalSimplificationLevel.Original, tesselator },
            };
            // Maps the glass material to the scene's glass colour. That colour is then expected
            // both as a usemtl entry and as a newmtl line.
            var resolver = new SurfaceResolver { DefaultColors = { { Material.Glass, Scenes.GlassColor } } };
            var obj = new MemoryStream();
            var mtl = new MemoryStream();

            // Both targets use the base name scene, which is why the OBJ must start with mtllib
            // scene.mtl.
            new WavefrontWriter(new WavefrontConfiguration
            {
                ObjectFormatTarget = new ObjectFormatSpecification("scene", obj, strategy),
                MaterialFormatTarget = new MaterialFormatSpecification("scene", mtl, resolver),
            }).Write(root);

            var objText = Encoding.UTF8.GetString(obj.ToArray());
            // The MTL text is split on '\n', so each newmtl check must match a whole line, not a
            // substring.
            var mtlLines = Encoding.UTF8.GetString(mtl.ToArray()).Split('\n');
            Assert.StartsWith("mtllib scene.mtl", objText);
            foreach (var color in new[] { Scenes.Coating, Scenes.GlassColor })
            {
                Assert.Contains("usemtl " + color.CreateIdentifier(), objText);
                Assert.Contains("newmtl " + color.CreateIdentifier(), mtlLines);
            }
            // The pane is half transparent.
            Assert.Contains(mtlLines, line => line.StartsWith("d 0.50"));

            // Rewinds the stream, which writing left at its end, before the reader consumes it.
            obj.Position = 0;
            var element = Assert.Single(new WavefrontObjReader().Read(obj));
            var mesh = element.Geometry;
            // Profile (hollow section x 1000) and pane (600 x 400 x 8), both closed, in world
            // coordinates below the profile memory that moves them by (100, 200, 300).
            Assert.Equal(Scenes.SectionArea * 1000 + 600 * 400 * 8, Scenes.Volume(mesh), 0);
            // The expected corners are the union of the profile (X 100..1100, Y 200..250, Z
            // 300..380) and the pane (Y up to 600, Z up to 308). The pane's wireframe is switched
            // off, so it adds no outline group.
            Assert.Equal(new Point3D(100, 200, 300), mesh.Vertices.Aggregate(Point3D.Min));
            Assert.Equal(new Point3D(1100, 600, 380), mesh.Vertices.Aggregate(Point3D.Max));
            Assert.Contains(element.GroupNames, name => name.StartsWith("Line_"));
        }

        [Fact]
        public void ObjectsSharingVerticesGetTheirOwnAndEarlierResultsStay()
        {
            var reader = new WavefrontObjReader();
            // Four vertex lines come first, then objects a and b with one face each. OBJ indices
            // are 1-based, so b's face 2 4 3 means (1,0,0), (1,1,0), (0,1,0).
            var read = reader.Read(Obj("v 0 0 0", "v 1 0 0", "v 0 1 0", "v 1 1 0", "o a", "f 1 2 3", "o b", "f 2 4 3"));
            // The second read uses the same reader. The list returned by the first call must stay
            // as it was.
            reader.Read(Obj("v 0 0 0", "v 1 0 0", "v 0 1 0", "f 1 2 3"));

            Assert.Equal(new[] { "a", "b" }, read.Select(element => element.ObjectName));
            // Object b gets its own vertex list. Its triangle indexes into that list and still
            // resolves to the points it named.
            var mesh = read[1].Geometry;
            var triangle = Assert.Single(mesh.Triangles);
            Assert.Equal(new[] { new Point3D(1, 0, 0), new Point3D(1, 1, 0), new Point3D(0, 1, 0) },
                new[] { mesh.Vertices[triangle.A], mesh.Vertices[triangle.B], mesh.Vertices[triangle.C] });
        }

        /// <summary>
        /// Builds an in-memory OBJ stream from the given lines, joined by '\n' and encoded in
        /// UTF-8.
        /// </summary>
        private static Stream Obj(params string[] lines) => new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
    }
}
