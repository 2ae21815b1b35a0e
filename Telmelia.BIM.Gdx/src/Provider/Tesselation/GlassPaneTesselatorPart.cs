/*
 * Builds a closed prism mesh for a glass pane. The distinct corners of the first contour form one
 * cap, and a copy shifted by the offset between the two contour systems' origins forms the other.
 * Quads join the two caps side by side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
#pragma warning disable 1591
    public sealed class GlassPaneTesselatorPart : TesselatorPart<GlassPane>
    {
        public GlassPaneTesselatorPart() : base((n, lod) => n is GlassPane, n => n as GlassPane) { }

        protected override void Tesselate(GlassPane data, LogiKalSimplificationLevel lod, PayloadTessellationBuilder tessellationBuilder)
        {
            var builder = tessellationBuilder.AddPart(null).GeometryBuilder;

            // The last point closes the contour by repeating the first, so this index also counts
            // the distinct corners: a square stored as 5 points gives 4.
            var lastPointIndex = data.NormedContourA.Points.Count - 1;
            if (lastPointIndex < 3)
                return;

            builder.Vertices.Capacity = 2 * lastPointIndex;
            // For 4 corners this reserves 2*2 cap triangles plus 2*4 side triangles, 12 in all.
            builder.Triangles.Capacity = 2 * (lastPointIndex - 2) + 2 * lastPointIndex;

            builder.Vertices.AddRange(data.NormedContourA.Points.Reverse());
            // remove last point (no need to triangulate equal points)
            builder.Vertices.RemoveAt(lastPointIndex);

            //used to draw 3D polygon (Triangulation 2D works good)
            var triangulator = new FrameworkTesselatorHelper();
            // Triangulated before the shifted ring is appended, so these indices refer only to the
            // first cap.
            IReadOnlyList<TriangleLookup> triangles = triangulator.TriangulatePolygon(builder.Vertices);
            Vector3D offset = data.NormedContourB.System.Zero - data.NormedContourA.System.Zero;
            // last starts at the final corner, so the first quad joins corner 0 back to it and
            // closes the wall.
            for (int i = 0, last = lastPointIndex - 1; i < lastPointIndex; last= i++)
            {
                builder.Vertices.Add(builder.Vertices[i] + offset);
                builder.Quad(i, last, last + lastPointIndex, i + lastPointIndex);
            }

            foreach (var triangle in triangles)
            {
                builder.Triangles.Add(triangle);
                // The copy is shifted into the second ring with reversed order, so it faces the
                // opposite way.
                builder.Triangles.Add(new TriangleLookup(triangle.C + lastPointIndex, triangle.B + lastPointIndex, triangle.A + lastPointIndex));
            }
        }
    }
#pragma warning restore 1591
}
