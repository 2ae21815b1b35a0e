/*
 * Turns a section polygon (an outer contour plus holes made of line and arc vertices) into
 * triangles, outline lines and crease markers that are appended to a GeometryBuilder.
 * AppendPolygonTessellation sanitizes each contour to an orientation and hands it to
 * AppendContour. AppendContour flattens arcs into straight segments, writes vertices with a
 * running-length UV, records line lookups and per-segment tangents, and queues the contour on the
 * shared Tess instance. After all contours are queued, one Tessellate call triangulates them in
 * the XY plane. Each resulting index triple is mapped back to builder vertex indices through the
 * Data of each tess vertex.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Geometry;
using static System.Math;
using Telmelia.BIM.Gdx.LibTessDotNet;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Tesselation
{
    public sealed class SectionTessellator
    {
        public SectionSanitizer SectionSanitizer { get; } = new SectionSanitizer();
        private readonly Tess _tess = new Tess();

        public const int DefaultCircleSegmentCount = 12;

        /// <summary>
        /// Number of straight segments a full circle is split into; an arc gets its share rounded
        /// up, so a quarter arc at 12 gets ceil(0.25*12) = 3 segments.
        /// </summary>
        private int _circleSegmentCount = DefaultCircleSegmentCount;
        public int CircleSegmentCount
        {
            get => _circleSegmentCount;
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("CircleSegmentCount", value, "Must be at least 1.");
                _circleSegmentCount = value;
            }
        }

        public const double DefaultMaxCreaseAngle = PI*3/4;

        /// <summary>
        /// Holds cos(MaxCreaseAngle) times its own absolute value, a sign-keeping square that lets
        /// angles be compared without square roots; for the default 3π/4 it is -0.5.
        /// </summary>
        private double _signedCosSquaredMaxCreaseAngle;
        private double _maxCreaseAngle;
        public double MaxCreaseAngle
        {
            get { return _maxCreaseAngle; }
            set
            {
                // Clamped to [0, π], the range an angle between two vectors can take.
                _maxCreaseAngle = Max(0, Min(PI, value));
                _signedCosSquaredMaxCreaseAngle = Cos(_maxCreaseAngle);
                _signedCosSquaredMaxCreaseAngle *= Sign(_signedCosSquaredMaxCreaseAngle) * _signedCosSquaredMaxCreaseAngle;
            }
        }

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

            var contour = new List<Vertex>();
            contour.AddRange(polygon.OuterContour);
            // If the outer contour cannot be sanitized, nothing is added for this polygon, inner
            // contours included.
            if (!SectionSanitizer.TrySanitizeContour(contour, SectionSanitizerContourOrientation.CounterClockwise))
                return;

            AppendContour(contour, geometry);

            foreach (var innerContour in polygon.InnerContours)
            {
                contour.Clear();
                contour.AddRange(innerContour);
                // Holes are sanitized to clockwise orientation; a hole that fails is skipped on
                // its own while the other contours still go to the tessellator.
                if (SectionSanitizer.TrySanitizeContour(contour, SectionSanitizerContourOrientation.Clockwise))
                    AppendContour(contour, geometry);
            }

            // Even-odd winding leaves hole regions empty, and polygon size 3 makes Elements a flat
            // array of index triples, which the loop reads three at a time.
            _tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
            int[] triangles = _tess.Elements;
            for (int i = 0; i < triangles.Length;)
            {
                object a = _tess.Vertices[triangles[i++]].Data;
                object b = _tess.Vertices[triangles[i++]].Data;
                object c = _tess.Vertices[triangles[i++]].Data;
                // Data is the builder vertex index set by CreateTessVertex; vertices the
                // tessellator creates itself carry no Data, and triangles touching them are
                // dropped.
                if (a != null && b != null && c != null)
                    geometry.Triangles.Add(new TriangleLookup((int)a, (int)b, (int)c));
            }
        }

        private readonly List<SegmentTangents> _segmentTangents = new List<SegmentTangents>();

        private void AppendContour(IEnumerable<Vertex> vertices, GeometryBuilder builder)
        {
            // Start of this contour's block of builder vertices, used after the loop to close the
            // contour, add outline lines and build the tess contour.
            int firstVertexIndex = builder.Vertices.Count;
            _segmentTangents.Clear();
            using (var verticesEnumerator = vertices.GetEnumerator())
            {
                verticesEnumerator.MoveNext();
                Point3D startPoint;
                float length = 0;
                {
                    Point3D point = verticesEnumerator.Current.Point;
                    builder.Vertices.Add(point);
                    // U is always 0 and V is the running length along this contour as a float,
                    // starting at 0 for each contour.
                    builder.Uvs.Add(new Uv(0, length));
                    startPoint = point;
                }

                while (verticesEnumerator.MoveNext())
                {
                    Point3D previousPoint = startPoint;
                    Vertex vertex = verticesEnumerator.Current;

                    int lastVertexIndex = builder.Vertices.Count - 1;
                    var segmentTangents = new SegmentTangents {StartVertexIndex = lastVertexIndex};

                    if (vertex.IsLine)
                    {
                        var endPoint = vertex.Point;
                        {
                            var tangent = endPoint - previousPoint;
                            length += (float) tangent.Length;

                            builder.Vertices.Add(endPoint);
                            builder.Uvs.Add(new Uv(0, length));

                            segmentTangents.EndTangent = segmentTangents.StartTangent = tangent = endPoint - previousPoint;
                        }
                        startPoint = endPoint;
                    }
                    else
                    {
                        // For an arc vertex, Point is the center and the arc starts at the
                        // previous end point; the negated Dw is the swept angle, and its sign
                        // gives the turn direction.
                        Point3D center = vertex.Point;
                        double dw = -vertex.Dw;
                        var sign = Sign(dw);
                        Vector3D startRadius = startPoint - center;
                        double radius = startRadius.Length;
                        // With a swept angle of magnitude π and 12 segments per circle this gives
                        // ceil(0.5*12) = 6 steps, each radius*π/6 long in V.
                        var segmentCount = (int) Ceiling(Abs(dw)/(2*PI)*CircleSegmentCount);
                        float segmentLength = (float) (radius*Abs(dw)/segmentCount);
                        var rotation = new Rotation2D(dw/segmentCount);
                        Vector3D currentRadius = startRadius;

                        // The tangent is the radius turned by 90° in XY and flipped by the sweep
                        // sign to follow the turn direction.
                        segmentTangents.StartTangent = sign*new Vector3D(-startRadius.Y, startRadius.X, 0);

                        for (int i = 0; i < segmentCount; i++)
                        {
                            rotation.ApplyXy(ref currentRadius);
                            {
                                var point = center + currentRadius;
                                length += segmentLength;

                                builder.Vertices.Add(point);
                                builder.Uvs.Add(new Uv(0, length));
                            }
                        }
                        segmentTangents.EndTangent = sign*new Vector3D(-currentRadius.Y, currentRadius.X, 0);

                        // The next segment starts at the rotated end of the arc, so that end point
                        // comes from the rotation, not from a contour vertex.
                        startPoint = center + currentRadius;
                    }
                    _segmentTangents.Add(segmentTangents);
                }
            }

            int lastIndex = builder.Vertices.Count - 1;
            // Writes the first position over the last one, so the contour closes exactly even when
            // its final point came out of arc rotation.
            builder.Vertices[lastIndex] = builder.Vertices[firstVertexIndex];

            int cornerCount = _segmentTangents.Count;
            // The first segment is appended for now so the loop also checks the corner where the
            // last segment meets the first; it is removed again after the loop, and this indexing
            // needs at least one segment.
            _segmentTangents.Add(_segmentTangents[0]);
            for (int i = 0; i < cornerCount; i++)
            {
                var u = _segmentTangents[i];
                var v = _segmentTangents[i + 1];
                // A corner gets a zero-length line at its vertex when the reversed incoming
                // tangent and the outgoing tangent enclose less than MaxCreaseAngle. A straight
                // continuation encloses π and a right-angle corner π/2, so with the default only
                // the right-angle corner is marked.
                if (MoreAcuteThanMaxCreaseAngle(u.EndTangent.Negated, v.StartTangent))
                    builder.Lines.Add(new LineLookup(v.StartVertexIndex, v.StartVertexIndex));
            }
            _segmentTangents.RemoveAt(cornerCount);

            // Joins consecutive vertices; since the last vertex equals the first, this also closes
            // the outline.
            for (int i = firstVertexIndex; i < lastIndex; i++)
                builder.Lines.Add(new LineLookup(i, i + 1));
            //Closing line is stored together with contourVertices for tessellation
            _segmentTangents.Add(new SegmentTangents { StartVertexIndex = lastIndex });

            // Every vertex, including the duplicated closing one, is queued on the shared Tess;
            // only X and Y reach the tessellator.
            var contourVertices = new ContourVertex[lastIndex - firstVertexIndex + 1];
            for (int i = firstVertexIndex; i <= lastIndex; i++)
                contourVertices[i - firstVertexIndex] = CreateTessVertex(builder.Vertices[i], i);
            _tess.AddContour(contourVertices, ContourOrientation.Original);
        }

        private bool MoreAcuteThanMaxCreaseAngle(Vector3D u, Vector3D v)
        {
            var uv = u.GetScalarProduct(v);
            var uu = u.GetScalarProduct(u);
            var vv = v.GetScalarProduct(v);
            // Compares sign(cos)·cos² of the angle between u and v with the stored value for
            // MaxCreaseAngle, both sides scaled by |u|²|v|². Because that signed square grows with
            // cos, true means the angle is smaller than MaxCreaseAngle; a zero-length vector makes
            // both sides 0 and gives false.
            return Sign(uv) * uv * uv > uu * vv * _signedCosSquaredMaxCreaseAngle;
        }

        private struct SegmentTangents
        {
            public int StartVertexIndex;
            public Vector3D StartTangent;
            public Vector3D EndTangent;
        }

        private static ContourVertex CreateTessVertex(Point3D position, object data)
        {
            var v = new ContourVertex();
            v.Position.X =(float) position.X;
            v.Position.Y =(float) position.Y;
            v.Data = data;
            return v;
        }
    }
}
