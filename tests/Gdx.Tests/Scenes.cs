using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;

namespace Telmelia.BIM.Gdx.Tests
{
    /// <summary>
    /// Small scenes built the way the exporters build them: an elevation holding a profile memory
    /// with a hollow profile (section 50 x 80 with a 30 x 60 hole) and a glass with one pane.
    /// </summary>
    internal static class Scenes
    {
        public const double SectionArea = 50 * 80 - 30 * 60;

        public static readonly SurfaceColor Coating = new SurfaceColor(Color.FromArgb(255, 200, 10, 20), "RAL 3000");
        public static readonly SurfaceColor GlassColor = new SurfaceColor(Color.FromArgb(128, 100, 180, 255), "Glass");

        public static Vertex V(double x, double y) => new Vertex { Point = new Point3D(x, y, 0) };

        public static Polygon HollowRectangle() =>
            new Polygon(
                new List<Vertex> { V(0, 0), V(50, 0), V(50, 80), V(0, 80), V(0, 0) },
                new List<IReadOnlyList<Vertex>> { new List<Vertex> { V(10, 10), V(10, 70), V(40, 70), V(40, 10), V(10, 10) } },
                Material.Aluminum);

        public static ProfilePart Profile(Point3D start, Point3D end, string blockName = "BLOCK-1")
        {
            var sections = new SectionContainer(blockName, new Dictionary<LogiKalSimplificationLevel, Section>
            {
                [LogiKalSimplificationLevel.Original] = new Section(new[] { HollowRectangle() })
            });
            var axis = new Path(new CoordinateSystem(start, new PivotNormal())).Line(end);
            return new ProfilePart(new LogiKalArticleKey("SUPPLIER", "4711"), axis, new ProfileCoatings(Coating), sections)
            {
                Description = "Frame profile",
                ArticleType = LogiKalArticleType.Profile,
                ProfileUseType = LogiKalProfileUseType.Frame,
            };
        }

        public static Path Rectangle(Point3D origin, double width, double height) =>
            new Path(new CoordinateSystem(origin, new PivotNormal()))
                .Line(origin + new Vector3D(width, 0, 0))
                .Line(origin + new Vector3D(width, height, 0))
                .Line(origin + new Vector3D(0, height, 0))
                .Line(origin);

        /// <summary>
        /// A pane of 600 x 400 in the XY plane, 8 thick towards +Z.
        /// </summary>
        public static GlassPane Pane() =>
            new GlassPane(Rectangle(new Point3D(0, 0, 0), 600, 400), Rectangle(new Point3D(0, 0, 8), 600, 400),
                Material.Glass, GlassColor, false);

        /// <summary>
        /// root → elevation → profile memory (moved by <paramref name="memoryOffset"/>) → profile
        /// of length 1000 along X, and a glass with one pane.
        /// </summary>
        public static Node Elevation(Vector3D memoryOffset, out PayloadNode<ProfilePart> profileNode, out PayloadNode<GlassPane> paneNode)
        {
            var root = new Node(Guid.NewGuid());
            var elevation = new Node(Guid.NewGuid(), new Elevation());
            var memory = new Node(Guid.NewGuid(), new ProfileMemory { Matrix = Matrix3D.TranslationMatrix(memoryOffset) });
            profileNode = new PayloadNode<ProfilePart>(Guid.NewGuid(), Profile(new Point3D(0, 0, 0), new Point3D(1000, 0, 0)));
            var glassNode = new PayloadNode<Glass>(Guid.NewGuid(), new Glass { Name = "4/16/4", Thickness = 8, InsidePaneThickness = 8 });
            paneNode = new PayloadNode<GlassPane>(Guid.NewGuid(), Pane());

            root.Controller.Children.Add(elevation);
            elevation.Controller.Children.Add(memory);
            memory.Controller.Children.Add(profileNode);
            memory.Controller.Children.Add(glassNode);
            glassNode.Controller.Children.Add(paneNode);
            return root;
        }

        /// <summary>
        /// Signed volume enclosed by the triangles (divergence theorem); a closed mesh whose
        /// triangles all face outwards gives its volume.
        /// </summary>
        public static double Volume(GeometryLookup mesh) =>
            mesh.Triangles.Sum(t =>
            {
                var a = mesh.Vertices[t.A].AsPositionVector();
                var b = mesh.Vertices[t.B].AsPositionVector();
                var c = mesh.Vertices[t.C].AsPositionVector();
                return a.GetScalarProduct(b.GetCrossProduct(c)) / 6;
            });
    }
}
