/*
 * Cleans a closed section contour held as a vertex list: the first vertex is the start point, and
 * each later vertex is either a line to its Point or an arc around its Point swept by its Dw.
 * QueryDegeneracies walks the contour once and returns its signed area, the indices of too-short
 * segments and the gap between its end and its start. TrySanitizeContour uses that result to
 * reject tiny contours, drop short segments with RemoveSegments, close an open end and flip the
 * winding with ReverseVertices. The thresholds are instance state, and the helpers are static and
 * change the list in place.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Telmelia.BIM.Gdx.Construction.Section
{
    /// <summary>
    /// Contour sanitizer.
    /// </summary>
    /// <remarks>
    /// applied for contours that contain only lines and arcs.
    /// </remarks>
    public sealed class SectionSanitizer
    {
        /// <summary>
        /// Defaults for the thresholds, in the units of the vertex coordinates; the area is in
        /// squared units.
        /// </summary>
        public const double DefaultContourGapThreshold = 0.01,
            DefaultMinSegmentLength = 0.001,
            DefaultMinContourArea = 0.01;

        private double _maxContourGap = DefaultContourGapThreshold,
            _minSegmentLength = DefaultMinSegmentLength,
            _minContourArea = DefaultMinContourArea;
 
        /// <summary>
        /// Gets configured maximum distance in XY plane between start and end of a contour.
        /// </summary>
        /// <remarks>If the distance is bigger then the value specified here, a new line is added in order to close contour.</remarks>
        public double MaxContourGap {
            get => _maxContourGap;
            set {
                if(value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(MaxContourGap), value, "Cannot be negative.");
                }
                _maxContourGap = value;
            }
        }

        /// <summary>
        /// Gets configured minimum length of a segment; shorter segments are removed.
        /// </summary>
        public double MinSegmentLength {
            get => _minSegmentLength;
            set {
                if(value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(MinSegmentLength), value, "Cannot be negative.");
                }
                _minSegmentLength = value;
            }
        }

        /// <summary>
        /// Contours whose absolute signed area is below this value are rejected; 0 rejects none,
        /// because the test is a strict less-than.
        /// </summary>
        public double MinContourArea {
            get => _minContourArea;
            set {
                if(value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(MinContourArea), value, "Cannot be negative.");
                }
                _minContourArea = value;
            }
        }

        /// <summary>
        /// Returns false before any change when the area is too small. The later false, for fewer
        /// than 2 vertices, comes after short segments were already removed, so the list is
        /// altered. The area is not recomputed after removal because QueryDegeneracies already
        /// leaves out degenerate segments and includes the closing edge.
        /// </summary>
        public bool TrySanitizeContour(List<Vertex> vertices, SectionSanitizerContourOrientation orientation) {
            if(vertices == null) {
                throw new ArgumentNullException(nameof(vertices));
            }
            QueryDegeneraciesResult queryDegeneraciesResult = QueryDegeneracies(vertices, MinSegmentLength);
            if(Math.Abs(queryDegeneraciesResult.SignedArea) < MinContourArea) {
                return false;
            }

            if(queryDegeneraciesResult.DegenerateSegments.Count > 0) {
                RemoveSegments(vertices, queryDegeneraciesResult.DegenerateSegments);
            }

            if(vertices.Count < 2) {
                return false;
            }

            // A larger gap gets an extra vertex at the start point, and a smaller gap is left
            // open.
            if(queryDegeneraciesResult.TerminalGap > MaxContourGap) {
                vertices.Add(new Vertex { Point = vertices[0].Point });
            }

            // A positive shoelace area means counterclockwise in XY, so the list is reversed only
            // when the sign disagrees with the requested orientation; an area of exactly 0 is
            // never reversed.
            if(
                orientation == SectionSanitizerContourOrientation.Clockwise && queryDegeneraciesResult.SignedArea > 0 ||
                orientation == SectionSanitizerContourOrientation.CounterClockwise && queryDegeneraciesResult.SignedArea < 0
            ) {
                ReverseVertices(vertices);
            }

            return true;
        }

        /// <summary>
        /// Segment k runs from the last kept end point to vertex k+1. A degenerate segment is
        /// recorded without moving that end point, so the next segment starts from the same place,
        /// matching the list after RemoveSegments. Empty input gives area 0, gap 0 and no segments.
        /// </summary>
        public static QueryDegeneraciesResult QueryDegeneracies(IEnumerable<Vertex> vertices, double minSegmentLength) {
            if(vertices == null) {
                throw new ArgumentNullException(nameof(vertices));
            }
            if(minSegmentLength < 0) {
                throw new ArgumentOutOfRangeException(nameof(minSegmentLength), minSegmentLength, "Can't be negative.");
            }
            QueryDegeneraciesResult result = new QueryDegeneraciesResult
            {
                SignedArea = 0,
                DegenerateSegments = new List<int>(),
                TerminalGap = 0,
            };
            double minSegmentLengthSquared = minSegmentLength * minSegmentLength;
            using(var enumerator = vertices.GetEnumerator()) {
                if(!enumerator.MoveNext()) {
                    return result;
                }
                Point3D firstPoint = enumerator.Current.Point;
                Point3D previousPoint = firstPoint;
                int index = 0;
                while(enumerator.MoveNext()) {
                    Point3D nextLinePoint = previousPoint;
                    Vertex currentVertex = enumerator.Current;
                    if(currentVertex.IsLine) {
                        // Line
                        Vector3D lineVector = currentVertex.Point - nextLinePoint;
                        // Squared lengths are compared to avoid a square root: with minimum 0.001,
                        // a line of length 0.0005 gives 2.5e-7 < 1e-6 and is marked degenerate.
                        if(lineVector.GetScalarProduct(lineVector) < minSegmentLengthSquared) {
                            result.DegenerateSegments.Add(index);
                        } else {
                            previousPoint = currentVertex.Point;
                            result.SignedArea += AreaContribution(nextLinePoint, previousPoint);
                        }
                    } else {
                        // Arc
                        Point3D arcCenter = currentVertex.Point;
                        double doubleAngle = -currentVertex.Dw;
                        Vector3D segment = nextLinePoint - arcCenter;
                        double segmentLengthSquared = segment.GetScalarProduct(segment);
                        // Angle squared times radius squared is the squared arc length, so arcs
                        // are tested against the same minimum as lines.
                        if(doubleAngle * doubleAngle * segmentLengthSquared < minSegmentLengthSquared) {
                            result.DegenerateSegments.Add(index);
                        } else {
                            Rotation2D.RotateXy(doubleAngle, ref segment);
                            previousPoint = arcCenter + segment;
                            // The terms for start to center to end, plus angle·r² (twice the
                            // sector area), count the arc itself rather than its chord; the sum is
                            // halved at the end.
                            result.SignedArea += AreaContribution(nextLinePoint, arcCenter);
                            result.SignedArea += AreaContribution(arcCenter, previousPoint);
                            result.SignedArea += doubleAngle * segmentLengthSquared;
                        }
                    }
                    index += 1;
                }
                // The closing edge back to the first point completes the sum even when the contour
                // is open.
                result.SignedArea += AreaContribution(previousPoint, firstPoint);
                result.SignedArea *= 0.5f;
                result.TerminalGap = (previousPoint - firstPoint).Length;
            }
            return result;
        }

        /// <summary>
        /// Removes vertex k+1 for each segment index k. Indices must be ascending and unique,
        /// because the predicate, called once per element in list order, only waits for the next
        /// expected index. Example: [A,B,C,D] with {1} removes C, giving A→B→D.
        /// </summary>
        public static void RemoveSegments(List<Vertex> vertices, IEnumerable<int> removedSegments) {
            if(vertices == null) {
                throw new ArgumentNullException(nameof(vertices));
            }
            if(removedSegments == null) {
                throw new ArgumentNullException(nameof(removedSegments));
            }
            using(var removedSegmentsEnum = removedSegments.GetEnumerator()) {
                if(!removedSegmentsEnum.MoveNext()) {
                    return;
                }

                int nextRemovedSegmentIndex = removedSegmentsEnum.Current;
                int segmentIndex = -1;
                vertices.RemoveAll(_ => {
                    if(segmentIndex++ != nextRemovedSegmentIndex) {
                        return false;
                    }

                    // int.MinValue never equals the running index, which starts at -1 and only
                    // grows.
                    nextRemovedSegmentIndex = removedSegmentsEnum.MoveNext() ? removedSegmentsEnum.Current : int.MinValue;
                    return true;
                });
            }
        }

        /// <summary>
        /// An arc vertex stores only its center and sweep and takes its start from the previous
        /// vertex. So each run of arcs is shifted one slot back with negated sweep, and the slot
        /// after the run gets a vertex at the run's end point. Example: [P0, arc(C,w), P2] becomes
        /// [arc(C,-w), E, P2], then [P2, E, arc(C,-w)], and that arc ends at P0.
        /// </summary>
        public static void ReverseVertices(List<Vertex> vertices) {
            if(vertices == null) {
                throw new ArgumentNullException(nameof(vertices));
            }

            // This extra Dw 0 vertex ends a run of arcs that reaches the last vertex, so
            // vertices[++i] stays in range; it is removed before reversing.
            vertices.Add(new Vertex { Dw = 0 });
            for(int i = 1; i < vertices.Count; ++i) {
                var currentVertex = vertices[i];
                if(!currentVertex.IsArc) {
                    continue;
                }
                
                // Arc point is defined by its center and the preceding point - are not commutative
                var arcPoint = vertices[i - 1].Point;
                do {
                    var arcData = vertices[i];
                    var arcCenter = arcData.Point;
                    // The end point formula is the same as in QueryDegeneracies; chaining it
                    // through the run gives each next arc's start.
                    arcPoint = arcCenter + Rotation2D.RotateXy(
                        -arcData.Dw,
                        arcPoint - arcCenter
                    );
                    arcData.Dw = -arcData.Dw;
                    vertices[i - 1] = arcData;
                    currentVertex = vertices[++i];
                } while(currentVertex.IsArc);
                vertices[i-1] = new Vertex { Point = arcPoint };
            }
            vertices.RemoveAt(vertices.Count - 1);
            vertices.Reverse();
        }

        /// <summary>
        /// DegenerateSegments is ascending, as RemoveSegments requires; TerminalGap is measured
        /// from the last kept end point.
        /// </summary>
        public struct QueryDegeneraciesResult {
            public double SignedArea;
            public double TerminalGap;
            public List<int> DegenerateSegments;
        }

        /// <summary>
        /// Shoelace term: twice the signed area of the triangle formed by the origin, p0 and p1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double AreaContribution(Point3D p0, Point3D p1) => p0.X * p1.Y - p0.Y * p1.X;
    }
}
