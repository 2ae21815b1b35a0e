/*
 * Triangulates a polygon, given as an ordered point collection, with LibTessDotNet and returns
 * triangles as indices into that collection. Each input point carries its own index as vertex
 * data, so the tessellator's output vertices map back to the input.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation
{
    public sealed class FrameworkTesselatorHelper
    {
        /// <summary>
        /// Vec3 stores floats, so each double coordinate is narrowed and loses precision.
        /// </summary>
        private LibTessDotNet.ContourVertex GenerateContourVertex(Spatial.Point3D point, object data)
        {
            return new LibTessDotNet.ContourVertex
            {
                Data = data,
                Position = new LibTessDotNet.Vec3
                {
                    X = (float)point.X,
                    Y = (float)point.Y,
                    Z = (float)point.Z
                }
            };
        }

        /// <summary>
        /// Triangulates a polygon. Returns a list of triangles holding indices to the points.
        /// </summary>
        public IReadOnlyList<Core.Geometry.TriangleLookup> TriangulatePolygon(IReadOnlyCollection<Spatial.Point3D> points)
        {
            var tess = new LibTessDotNet.Tess();

            var contour = new LibTessDotNet.ContourVertex[points.Count];
            var i = 0;
            foreach (var point in points)
            {
                // The post-increment stores the current index as the vertex data and then advances
                // it, giving 0, 1, 2 and so on in enumeration order.
                contour[i] = this.GenerateContourVertex(point, i++);
            }
            tess.AddContour(contour);

            // The even-odd rule with polygons of at most 3 vertices yields triangles. Elements is
            // then a flat array of vertex-index triples.
            tess.Tessellate(LibTessDotNet.WindingRule.EvenOdd, LibTessDotNet.ElementType.Polygons, 3);

            // The capacity is ElementCount, the number of triangles produced.
            var triangles = new List<Core.Geometry.TriangleLookup>(tess.ElementCount);

            var elements = tess.Elements;
            var index = 0;
            while (index < elements.Length)
            {
                var a = tess.Vertices[elements[index++]].Data;
                var b = tess.Vertices[elements[index++]].Data;
                var c = tess.Vertices[elements[index++]].Data;

                // A vertex with null Data has no input index, so any triangle using one is skipped
                // rather than mapped.
                if (a != null && b != null && c != null)
                {
                    triangles.Add(new Core.Geometry.TriangleLookup((int)a, (int)b, (int)c));
                }
            }

            return triangles;
        }
    }
}
