using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Geometry;
using Telmelia.BIM.Gdx.Provider.Tesselation;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class TessellationTests
    {
        [Fact]
        public void ProfileIsExtrudedIntoAClosedMeshAroundItsHole()
        {
            var profile = Scenes.Profile(new Point3D(0, 0, 0), new Point3D(1000, 0, 0));
            var tesselator = new ProfileTesselatorPart();

            Assert.True(tesselator.Supports(profile, LogiKalSimplificationLevel.Original));
            var tessellation = tesselator.Tesselate(profile, LogiKalSimplificationLevel.Original);

            var part = Assert.Single(tessellation.Parts);
            Assert.Equal(new IntModelPartTag<Polygon>(0, LogiKalSimplificationLevel.Original), part.Tag);
            // Both caps (holed) and all eight side walls face outwards: the mesh encloses the
            // section area times the length, wherever the origin of the volume sum lies.
            Assert.Equal(Scenes.SectionArea * 1000, Math.Abs(Scenes.Volume(part.Geometry)), 3);
            var shifted = new GeometryLookup(part.Geometry);
            shifted.Transform(Matrix3D.TranslationMatrix(new Vector3D(-123, 45, 678)));
            Assert.Equal(Scenes.Volume(part.Geometry), Scenes.Volume(shifted), 3);
        }

        [Fact]
        public void ProfileWithoutSectionAtTheLevelIsNotSupported()
        {
            var profile = Scenes.Profile(new Point3D(0, 0, 0), new Point3D(1000, 0, 0));

            Assert.False(new ProfileTesselatorPart().Supports(profile, LogiKalSimplificationLevel.Three));
        }

        [Fact]
        public void SectionWithRoundHoleIsFilledAroundTheHole()
        {
            // A 40 x 40 square with a hole of radius 10 made of two half arcs (Dw is the arc angle,
            // Point the arc centre); 12 segments per circle make the hole a regular 12-gon.
            var hole = new List<Vertex>
            {
                Scenes.V(30, 20),
                new Vertex { Point = new Point3D(20, 20, 0), Dw = Math.PI },
                new Vertex { Point = new Point3D(20, 20, 0), Dw = Math.PI },
            };
            var polygon = new Polygon(
                new List<Vertex> { Scenes.V(0, 0), Scenes.V(40, 0), Scenes.V(40, 40), Scenes.V(0, 40), Scenes.V(0, 0) },
                new List<IReadOnlyList<Vertex>> { hole },
                Material.Aluminum);
            var builder = new GeometryBuilder();

            new SectionTessellator().AppendPolygonTessellation(polygon, builder);

            var areas = builder.Triangles.Select(t => TriangleArea(builder.Vertices, t)).ToList();
            Assert.All(areas, area => Assert.True(area > 0, "every triangle turns counter-clockwise"));
            Assert.Equal(40 * 40 - 6 * 10 * 10 * Math.Sin(Math.PI / 6), areas.Sum(), 3);
            // The outline of both contours is kept as lines for the edges of the extrusion.
            Assert.Equal(4 + 12, builder.Lines.Count(l => l.A != l.B));
        }

        [Fact]
        public void GlassPaneIsTessellatedIntoAClosedSlab()
        {
            var tessellation = new GlassPaneTesselatorPart().Tesselate(Scenes.Pane(), LogiKalSimplificationLevel.Original);

            var part = Assert.Single(tessellation.Parts);
            // Faces and sides all face outwards.
            Assert.Equal(600 * 400 * 8, Scenes.Volume(part.Geometry), 3);
        }

        private static double TriangleArea(IReadOnlyList<Point3D> vertices, TriangleLookup t) =>
            (vertices[t.B] - vertices[t.A]).GetCrossProduct(vertices[t.C] - vertices[t.A]).Z / 2;
    }
}
