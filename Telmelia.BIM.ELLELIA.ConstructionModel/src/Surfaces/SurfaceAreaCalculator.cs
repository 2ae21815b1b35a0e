/*
 * Computes the area enclosed by a 2D outline by tessellating it into triangles and summing their
 * areas.
 */
using LibTessDotNet;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces
{
    public static class SurfaceAreaCalculator
    {
        public static double CalculateArea(IReadOnlyList<Vector2> vertices)
        {
            if (vertices is null)
                throw new ArgumentNullException(nameof(vertices));
            if (vertices.Count < 3)
                throw new ArgumentException($"{nameof(vertices)} has two or less elements.");

            // The vertices are copied into the tessellator's format with Z left at 0, so every
            // triangle lies in the XY plane.
            var contourVerticies = new ContourVertex[vertices.Count];
            for (var i = 0; i < vertices.Count; ++i)
            {
                var vertex = vertices[i];
                contourVerticies[i] = new ContourVertex { Position = new Vec3 { X = vertex.X, Y = vertex.Y } };
            }

            var tessellator = new Tess();
            tessellator.AddContour(contourVerticies, ContourOrientation.Original);
            // The even-odd rule counts regions enclosed an even number of times as outside, so
            // those parts of a self-intersecting outline add no area. A polygon size of 3 forces
            // triangles, which the indexing below relies on.
            tessellator.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);

            // Calc area (with triangles)
            // https://math.stackexchange.com/a/128999
            var areaSum = 0.0;
            for (var i = 0; i < tessellator.ElementCount; ++i)
            {
                var cornerVerticies = new Vector3[3];
                for (var j = 0; j < 3; ++j)
                {
                    // Elements holds three vertex indices per triangle, so triangle i uses entries
                    // i*3 to i*3+2.
                    var index = tessellator.Elements[i * 3 + j];
                    var pos = tessellator.Vertices[index].Position;
                    cornerVerticies[j] = new Vector3(pos.X, pos.Y, pos.Z);
                }

                var sides0 = cornerVerticies[1] - cornerVerticies[0];
                var sides1 = cornerVerticies[2] - cornerVerticies[0];
                // Half the length of the cross product is the triangle area and is never negative,
                // so winding direction does not matter. A unit square splits into two triangles of
                // 0.5 each, giving 1.0.
                areaSum += (Vector3.Cross(sides0, sides1)).Length() * 0.5f;
            }
            return areaSum;
        }
    }
}
