/*
 * Tesselates straight profile parts by extruding their 2D section between two end caps.
 * PrepareData checks that the axis is a single line segment and that a section exists for the
 * requested level. It then builds two rectangular caps from the section bounds, each projected
 * onto the profile's end cut planes. TransformCap turns each cap into a matrix from section
 * coordinates to 3D. Each section polygon is triangulated once, placed at both ends and joined by
 * side walls. If preparation fails, the result has no parts.
 */
using System;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class ProfileTesselatorPart : ITesselator {
    public bool Supports(NodePayload data) => data is ProfilePart;

    public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel simplificationLevel) {
      if (!(data is ProfilePart profile))
        throw new ArgumentException("Invalid type of data.");
      if (!PrepareData(profile, simplificationLevel, out var section, out var caps))
        return new PayloadTessellation(data, Array.Empty<PayloadTessellationPart>());
      var capTransforms = caps.Select(TransformCap).ToArray();
      var parts = section.Polygons.Select(polygon => TessellatePolygon(polygon, capTransforms)).ToList();
      return new PayloadTessellation(data, parts);
    }

    private static Matrix3D TransformCap(Point3D[] cap) {
      // Before projection, cap points 0 and 1 differ only in Y, and points 0 and 3 differ only in
      // Z. Dividing by those differences gives the 3D step per unit of section x and section y,
      // and after an oblique cut the X component of that step picks up the slope.
      var yAxis = (cap[1] - cap[0]) / (cap[1].Y - cap[0].Y);
      var zAxis = (cap[3] - cap[0]) / (cap[3].Z - cap[0].Z);
      // Read as rows, the arguments make yAxis and zAxis the first two columns and leave the third
      // zero, so input Z is ignored. Cap point 4, the projected section origin, becomes the
      // translation.
      return new Matrix3D(yAxis.X, zAxis.X, 0.0, yAxis.Y, zAxis.Y, 0.0, yAxis.Z, zAxis.Z, 0.0) {
        Translation = cap[4].AsPositionVector()
      };
    }

    private static PayloadTessellationPart TessellatePolygon(Polygon polygon, Matrix3D[] capTransforms) {
      var geometryBuilder = new GeometryBuilder();
      // The polygon is triangulated into one flat cap; Reset then lets the same builder collect
      // the extruded result.
      new SectionTessellator().AppendPolygonTessellation(polygon, geometryBuilder);
      var cap = geometryBuilder.Build();
      geometryBuilder.Reset();
      AppendBaseExtrusion(cap, capTransforms, geometryBuilder);
      var geometry = geometryBuilder.Build();
      return new PayloadTessellationPart(polygon, geometry);
    }

    private static void AppendBaseExtrusion(GeometryLookup cap, Matrix3D[] capTransforms, GeometryBuilder extrusion) {
      // Vertices for cap 0 occupy 0..capVertexCount-1 and cap 1 follows, so adding capVertexCount gives the
      // matching vertex on the far end.
      var capVertexCount = cap.Vertices.Length;
      var capLineCount = cap.Lines.Length;
      foreach (var matrix3D in capTransforms) {
        for (var index = 0; index < capVertexCount; ++index) {
          var point3D = matrix3D * cap.Vertices[index];
          // U comes from the transformed X, the position along the axis, while V keeps the cap's
          // own V.
          var uv = new Uv((float) point3D.X, cap.Uvs[index].V);
          extrusion.Vertices.Add(point3D);
          extrusion.Uvs.Add(uv);
        }
      }
      foreach (var triangle in cap.Triangles) {
        var a = triangle.A;
        var b = triangle.B;
        var c = triangle.C;
        var aExtruded = a + capVertexCount;
        var bExtruded = b + capVertexCount;
        var cExtruded = c + capVertexCount;
        // The near cap's winding is flipped to c, b, a so the two ends face opposite ways.
        extrusion.Triangles.Add(new TriangleLookup(c, b, a));
        extrusion.Triangles.Add(new TriangleLookup(aExtruded, bExtruded, cExtruded));
      }
      for (var index = 0; index < capLineCount; ++index) {
        var a = cap.Lines[index].A;
        var aExtruded = a + capVertexCount;
        var b = cap.Lines[index].B;
        var bExtruded = b + capVertexCount;
        // A line whose ends coincide yields only the lengthwise edge to its far copy, with no side
        // faces.
        if (a == b) {
          extrusion.Lines.Add(new LineLookup(a, aExtruded));
        } else {
          extrusion.Lines.Add(new LineLookup(a, b));
          extrusion.Lines.Add(new LineLookup(aExtruded, bExtruded));
          // These two triangles close the side quad a, b, bExtruded, aExtruded.
          extrusion.Triangles.Add(new TriangleLookup(a, b, bExtruded));
          extrusion.Triangles.Add(new TriangleLookup(a, bExtruded, aExtruded));
        }
      }
    }

    private static bool PrepareData(ProfilePart profile, LogiKalSimplificationLevel simplificationLevel,
      out Construction.Section.Section section, out Point3D[][] caps) {
      section = null;
      caps = null;
      var segments = profile.NormedAxis.Segments;
      // Curved or multi-segment axes are rejected, and Tesselate then returns no parts.
      if (segments.Count != 1)
        return false;
      var segment = segments[0];
      if (!(segment is LineSegment line))
        return false;
      if (!profile.SectionRepository.Sections.TryGetValue(simplificationLevel, out section))
        return false;
      var planes = profile.GetCuts().Select(cut => cut.NormedPlane).ToList();
      Plane plane0 = null, plane1 = null;
      // Each plane is sorted by the sign of its normal against the axis direction. Positive goes
      // to the far end (plane1); zero or negative goes to the start (plane0). A later plane of the
      // same sign overwrites an earlier one.
      var distances = planes.Select(plane => {
        var scalarProduct = plane.Normal.GetScalarProduct(line.Direction);
        if (scalarProduct > 0.0) {
          plane1 = plane;
          return scalarProduct;
        }
        plane0 = plane;
        return scalarProduct;
      }).ToList();
      // With two cuts, the normals must point opposite ways along the axis. For example, -0.7 and
      // 0.7 give a negative product and pass, while a zero product fails.
      if (planes.Count == 2 && distances[0] * distances[1] >= 0.0)
        return false;
      // Cap bounds use the simplified section whenever one exists, and the requested section
      // otherwise.
      if (simplificationLevel == LogiKalSimplificationLevel.Simplified ||
          !profile.SectionRepository.Sections.TryGetValue(LogiKalSimplificationLevel.Simplified, out var simplifiedSection))
        simplifiedSection = section;
      var uvRectangle = simplifiedSection.Bounds(new Pivot());
      var startX = 0.0;
      // The start cap sits at X = 0 and the far cap at the line direction's X, with section
      // coordinates on Y and Z.
      var x = line.Direction.X;
      var x0 = uvRectangle.P0.X;
      var x1 = uvRectangle.P1.X;
      var y0 = uvRectangle.P0.Y;
      var y1 = uvRectangle.P1.Y;
      // Points 0 to 3 are the bounds rectangle, and point 4 is the section origin that
      // TransformCap uses as the translation.
      var cap0 = new[] {
        new Point3D(startX, x0, y0),
        new Point3D(startX, x1, y0),
        new Point3D(startX, x1, y1),
        new Point3D(startX, x0, y1),
        new Point3D(startX, 0.0, 0.0)
      };
      // Without a cut plane, the cap stays flat at its X.
      if (plane0 != null)
        ProjectAlongX(cap0, plane0);
      var cap1 = new[] {
        new Point3D(x, x0, y0),
        new Point3D(x, x1, y0),
        new Point3D(x, x1, y1),
        new Point3D(x, x0, y1),
        new Point3D(x, 0.0, 0.0)
      };
      if (plane1 != null)
        ProjectAlongX(cap1, plane1);
      caps = new[] {
        cap0,
        cap1
      };
      return true;
    }

    private static void ProjectAlongX(Point3D[] points, Plane plane) {
      var normal = plane.Normal;
      var x = normal.X;
      var y = normal.Y;
      var z = normal.Z;
      var distanceToOrigin = plane.DistanceToOrigin;
      // This step solves x·X + y·Y + z·Z = distance for X at each point's Y and Z. For example,
      // normal (1, 0, 0) with distance 5 puts every point at X = 5.
      var inverseX = 1.0 / x;
      for (var index = 0; index < points.Length; ++index)
        points[index].X = (distanceToOrigin - y * points[index].Y - z * points[index].Z) * inverseX;
    }
  }
}
