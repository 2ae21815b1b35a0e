/*
 * Triangulates one polygon, given as 3D points, with LibTessDotNet and returns the triangles as
 * indices into the points' enumeration order.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.LibTessDotNet;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Tesselation {
  public static class FrameworkTesselatorHelper {
    public static IReadOnlyList<TriangleLookup> TriangulatePolygon(IReadOnlyCollection<Point3D> points) {
      if (points == null)
        throw new ArgumentNullException(nameof(points));
      var tess = new Tess();
      var contour = new ContourVertex[points.Count];
      var vertexIndex = 0;
      foreach (var point in points)
        contour[vertexIndex] = GenerateContourVertex(point, vertexIndex++);
      tess.AddContour(contour);
      // Polygon size 3 makes every output element a triangle, so Elements is read in index
      // triples.
      tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
      var triangleLookupList = new List<TriangleLookup>(tess.ElementCount);
      var elements = tess.Elements;
      for (var index = 0; index < elements.Length;) {
        var data0 = tess.Vertices[elements[index++]].Data;
        var data1 = tess.Vertices[elements[index++]].Data;
        var data2 = tess.Vertices[elements[index++]].Data;
        // A triangle is kept only if all three corners carry Data, that is, only if each corner
        // maps to an input point; otherwise it is skipped.
        if (data0 != null && data1 != null && data2 != null)
          triangleLookupList.Add(new TriangleLookup((int) data0, (int) data1, (int) data2));
      }
      return triangleLookupList;
    }

    /// <summary>
    /// Coordinates are narrowed from double to float for Vec3.
    /// </summary>
    private static ContourVertex GenerateContourVertex(Point3D point, object data) {
      return new ContourVertex {
        Data = data,
        Position = new Vec3 {
          X = (float) point.X,
          Y = (float) point.Y,
          Z = (float) point.Z
        }
      };
    }
  }
}
