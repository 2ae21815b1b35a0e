/*
 * Turns a section polygon made of line and arc contours into triangles, outline lines and
 * per-vertex UVs in a GeometryBuilder. Each sanitized contour is expanded into points, with arcs
 * split into steps, and written to the builder with edge lines and corner hints. It is also fed to
 * a shared tessellator whose vertices carry builder indices. One even-odd tessellation then maps
 * the tessellator output back to index triangles.
 */
using System;
using System.Collections.Generic;
using DotNetMath = System.Math;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Collections;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Diagnostics;
using Telmelia.BIM.Gdx.LibTessDotNet;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
  public sealed class SectionTessellator
  {
    public const int DefaultCircleSegmentCount = 12;
    public const double DefaultMaxCreaseAngle = 2.3561944901923448370112917214213; //3π/4

    public int CircleSegmentCount
    {
      get => _circleSegmentCount;
      set
      {
        if (value < 1)
          throw new ArgumentOutOfRangeException(nameof(CircleSegmentCount), value, "Must be at least 1.");
        _circleSegmentCount = value;
      }
    }

    public SectionSanitizer SectionSanitizer { get; } = new SectionSanitizer();

    public double MaxCreaseAngle
    {
      get => _maxCreaseAngle;
      set
      {
        // The angle is clamped to [0, π]. The setter also caches sign(cos a)·cos² a, so 3π/4 gives
        // -0.5, which lets the crease test avoid square roots.
        _maxCreaseAngle = DotNetMath.Max(0, DotNetMath.Min(DotNetMath.PI, value));
        _signedCosSquaredMaxCreaseAngle = DotNetMath.Cos(_maxCreaseAngle);
        _signedCosSquaredMaxCreaseAngle *= DotNetMath.Sign(_signedCosSquaredMaxCreaseAngle) * _signedCosSquaredMaxCreaseAngle;
      }
    }

    private int _circleSegmentCount = DefaultCircleSegmentCount;
    private double _signedCosSquaredMaxCreaseAngle;
    private double _maxCreaseAngle;

    readonly Tess _tess = new Tess();

    readonly List<SegmentTangents> _segmentTangents = new List<SegmentTangents>();

    public SectionTessellator()
    {
      MaxCreaseAngle = DefaultMaxCreaseAngle;
    }

    public void AppendPolygonTessellation(Polygon polygon, GeometryBuilder geometry)
    {
      if (polygon == null)
        throw new ArgumentNullException(nameof(polygon));
      if (geometry == null)
        throw new ArgumentNullException(nameof(geometry));

      #region Tessellate

      {
        var contour = new List<Vertex>();
        contour.AddRange(polygon.OuterContour);
        // The outer contour is forced counter-clockwise and inner ones clockwise. A degenerate
        // outer contour drops the whole polygon, while a degenerate inner one drops only that
        // hole.
        if (!SectionSanitizer.TrySanitizeContour(contour, SectionSanitizerContourOrientation.CounterClockwise))
        {
          NodeLog.Instance.Warning($"Degenerate section outer contour. Skipping.");
          return;
        }
        AppendContour(contour, geometry);
        foreach (IReadOnlyList<Vertex> innerContour in polygon.InnerContours)
        {
          contour.Clear();
          contour.AddRange(innerContour);
          if (!SectionSanitizer.TrySanitizeContour(contour, SectionSanitizerContourOrientation.Clockwise))
          {
            NodeLog.Instance.Warning("Degenerate section inner contour. Skipping.");
            continue;
          }
          AppendContour(contour, geometry);
        }
      }
      // Even-odd winding leaves the holes empty, and a polygon size of 3 yields a flat element
      // array of index triples.
      _tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
      {
        var selfIntersecting = false;
        int[] tessElements = _tess.Elements;
        for (int i = 0; i < tessElements.Length;)
        {
          object curr0 = _tess.Vertices[tessElements[i++]].Data;
          object curr1 = _tess.Vertices[tessElements[i++]].Data;
          object curr2 = _tess.Vertices[tessElements[i++]].Data;
          // Each added vertex carries its builder index as Data, so a null means the tessellator
          // created the vertex itself; that triangle is skipped and reported as a self
          // intersection once, after the loop.
          if (curr0 == null || curr1 == null || curr2 == null)
          {
            selfIntersecting = true;
            continue;
          }
          geometry.Triangles.Add(new TriangleLookup(
            (int)curr0,
            (int)curr1,
            (int)curr2));
        }
        if (selfIntersecting)
          NodeLog.Instance.Warning("Section polygon contains self intersections. Visual artifacts possible.");
      }

      #endregion
    }

    void AppendContour(IEnumerable<Vertex> vertices, GeometryBuilder builder)
    {
      // All contours share the builder's vertices, so this contour's indices start at the current
      // count.
      int contourStartVertexIndex = builder.Vertices.Count;

      #region Vertex generation

      _segmentTangents.Clear();

      using (IEnumerator<Vertex> vertexEnumerator = vertices.GetEnumerator())
      {
        vertexEnumerator.MoveNext();
        Point3D p = vertexEnumerator.Current.Point;
        // U stays 0 and V accumulates the distance walked along the contour.
        Uv uv = new Uv(0, 0);
        
        builder.Vertices.Add(p);
        builder.Uvs.Add(uv);

        while (vertexEnumerator.MoveNext())
        {
          Point3D prevP = p;
          Vertex vertex = vertexEnumerator.Current;
          int segmentStartVertexIndex = builder.Vertices.Count - 1;
          SegmentTangents tangents = new SegmentTangents() { StartVertexIndex = segmentStartVertexIndex };
          if (vertex.IsLine)
          {
            p = vertex.Point;
            float length;
            Vector3D segment;
            segment = p - prevP;
            length = (float)segment.Length;
            uv = new Uv(uv.U, uv.V + length);

            builder.Vertices.Add(p);
            builder.Uvs.Add(uv);

            tangents.EndTangent = segment = p - prevP;
            tangents.StartTangent = segment;
          }
          else
          {
            Point3D c = vertex.Point;
            // The arc is centred at vertex.Point and starts at the current point; its sweep is the
            // negated Dw, and its sign sets the turning direction.
            double dw = -vertex.Dw;
            int dwSign = DotNetMath.Sign(dw);
            Vector3D segment;
            segment = p - c;
            double r = segment.Length;

            // The number of steps scales with the fraction of a full turn: Dw = π/2 with 12
            // segments gives ceil(0.25·12) = 3 steps of π/6, each advancing V by r·π/6.
            int numSteps = (int)DotNetMath.Ceiling(DotNetMath.Abs(dw) / (2 * DotNetMath.PI) * CircleSegmentCount);
            float segmentLength = (float)(r * DotNetMath.Abs(dw) / numSteps);
            Rotation2D rot = new Rotation2D(dw / numSteps);
            // The tangent is the radius vector turned 90° in XY, flipped by the sweep sign so that
            // it follows the direction of travel.
            tangents.StartTangent = dwSign * new Vector3D(-segment.Y, segment.X, 0);
            for (int j = 0; j < numSteps; ++j)
            {
              rot.ApplyXy(ref segment);
              p = c + segment;

              uv = new Uv(uv.U, uv.V + segmentLength);

              builder.Vertices.Add(p);
              builder.Uvs.Add(uv);
            }
            tangents.EndTangent = dwSign * new Vector3D(-segment.Y, segment.X, 0);
          }
          _segmentTangents.Add(tangents);
        }
      }

      // Last position is a duplicate of the first position
      int contourEndVertexIndex = builder.Vertices.Count - 1;
      // The closing point is set to exactly the start position, so rounding in the arc steps
      // leaves no gap; its UV keeps the full perimeter in V.
      builder.Vertices[contourEndVertexIndex] = builder.Vertices[contourStartVertexIndex];

      #endregion

      #region Line hints

      int numSegments = _segmentTangents.Count;
      // The first segment's tangents are appended so that the last segment is compared with the
      // first; the entry is removed after the loop.
      _segmentTangents.Add(_segmentTangents[0]);
      for (int i = 0; i < numSegments; ++i)
      {
        SegmentTangents tangents = _segmentTangents[i];
        SegmentTangents nextTangents = _segmentTangents[i + 1];
        // Reversing the incoming end tangent makes a straight continuation an angle of π and a
        // sharp corner a small angle; corners sharper than the limit get a one-vertex line at the
        // corner.
        if (MoreAcuteThanMaxCreaseAngle(tangents.EndTangent.Negated, nextTangents.StartTangent))
          builder.Lines.Add(new LineLookup(nextTangents.StartVertexIndex, nextTangents.StartVertexIndex));
      }
      _segmentTangents.RemoveAt(numSegments);

      // Loop
      for (int i = contourStartVertexIndex; i < contourEndVertexIndex; ++i)
        builder.Lines.Add(new LineLookup(i, i + 1));

      _segmentTangents.Add(new SegmentTangents() { StartVertexIndex = contourEndVertexIndex });

      #endregion

      #region Tessellator

      // The tessellator contour includes both the start vertex and the duplicate end vertex, each
      // carrying its own builder index.
      ContourVertex[] verticesToAdd = new ContourVertex[contourEndVertexIndex - contourStartVertexIndex + 1];
      for (int i = contourStartVertexIndex; i <= contourEndVertexIndex; ++i)
        verticesToAdd[i - contourStartVertexIndex] = CreateTessVertex(builder.Vertices[i], i);
      _tess.AddContour(verticesToAdd, ContourOrientation.Original);

      #endregion
    }

    bool MoreAcuteThanMaxCreaseAngle(Vector3D u, Vector3D v)
    {
      double uv = u.GetScalarProduct(v);
      double uu = u.GetScalarProduct(u);
      double vv = v.GetScalarProduct(v);
      // Compares sign(cos θ)·cos² θ with the cached value; this is monotone in cos θ, so the test
      // equals θ < MaxCreaseAngle. A right angle gives 0 > -0.5, which is true, and a straight
      // line gives -1 > -0.5, which is false.
      return DotNetMath.Sign(uv) * uv * uv > uu * vv * _signedCosSquaredMaxCreaseAngle;
    }

    static ContourVertex CreateTessVertex(Point3D position, object data)
    {
      ContourVertex vertex = default(ContourVertex);
      // Only X and Y reach the tessellator, so contours are treated as lying in the XY plane.
      vertex.Position.X = (float)position.X;
      vertex.Position.Y = (float)position.Y;
      vertex.Data = data;
      return vertex;
    }

    struct SegmentTangents
    {
      public int StartVertexIndex;
      public Vector3D StartTangent;
      public Vector3D EndTangent;
    }
  }
}
