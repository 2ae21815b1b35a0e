using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public static class IntersectionCalculator
    {
        /// <summary>
        /// Returns the point where the segment from start to end crosses the plane, or null when it
        /// runs parallel or the crossing lies outside the segment.
        /// </summary>
        public static Point3D? CalculateIntersectionPoint(Plane plane, Point3D startPoint, Point3D endPoint, double epsilon = 0.0000000001)
        {
            if (plane == null)
            {
                throw new ArgumentNullException(nameof(plane));
            }

            // taken from https://www.scratchapixel.com/lessons/3d-basic-rendering/ray-tracing-plane-and-disk-intersection
            Vector3D direction = endPoint - startPoint;
            if (plane.Normal.IsPerpendicularTo(direction))
            {
                return null;
            }

            // what ratio of the direction correlates to the plane
            var fromStartToPlanePoint = plane.PointOnPlane - startPoint;
            // Ratio 0 is the start and 1 the end; the epsilon allows small overshoots at either
            // end.
            var ratio = plane.Normal * fromStartToPlanePoint / (plane.Normal * direction);
            if (ratio.CompareWith(0, epsilon) == -1 || ratio.CompareWith(1, epsilon) == 1)
            {
                return null;
            }

            // if the plane is "outside" the given line there is no point of intersection
            return startPoint + direction * ratio;
        }

        /// <summary>
        /// Works only in the XY plane; Z is ignored. The factors are fractions along A and B, where
        /// 0 is the start and 1 the end.
        /// </summary>
        public static IntersectionRelationType GetIntersectionLineLine(Point3D startA, Point3D endA, Point3D startB, Point3D endB,
            double epsilon, out double intersectionFactorA, out double intersectionFactorB)
        {
            Vector3D dirA = endA - startA;
            Vector3D dirB = endB - startB;
            Vector3D startDelta = startA - startB;

            var denominatorFactor = dirB.Y * dirA.X - dirB.X * dirA.Y; // solving the system of equations x1 + ta = x2 + sb and y1 + ta = y2 + sb for t
            var numeratorFactorA = dirB.X * startDelta.Y - dirB.Y * startDelta.X;
            var numeratorFactorB = dirA.X * startDelta.Y - dirA.Y * startDelta.X;

            // All three near zero means both lines lie on one line or are degenerate; this is
            // reported as Inside with zero factors.
            if (Math.Abs(numeratorFactorA) < epsilon && Math.Abs(numeratorFactorB) < epsilon && Math.Abs(denominatorFactor) < epsilon)
            {
                // these are the degenerative cases that should not happen in PreferablePath and we just ignore them. Normally lines after editor modification or loading of export 
                // files.
                intersectionFactorA = 0.0;
                intersectionFactorB = 0.0;
                return IntersectionRelationType.Inside;
            }

            // A zero denominator means the directions are parallel, so no single crossing exists.
            if (Math.Abs(denominatorFactor) < epsilon)
            {
                // line is parallel
                intersectionFactorA = 0.0;
                intersectionFactorB = 0.0;
                return IntersectionRelationType.Parallel;
            }

            // this is the general case
            intersectionFactorA = numeratorFactorA / denominatorFactor;
            intersectionFactorB = numeratorFactorB / denominatorFactor;
            return IntersectionRelationType.Intersection;
        }

        /// <summary>
        /// Intersects the line with the full circle, then keeps only the points that lie inside the
        /// arc's angle span.
        /// </summary>
        public static List<Point3D> GetIntersectionsLineArc(Point3D lineStart, Point3D lineEnd, Point3D arcStartPoint,
            ArcSegment arcSegment, bool shouldLieOnLineSegment, double epsilon)
        {
            if (arcSegment == null)
            {
                throw new ArgumentNullException(nameof(arcSegment));
            }

            // the arc's vectors are relative to its start point: the circle is centred at the start point plus the
            // vector to the circumcenter and keeps the arc's radius, and the hits are checked against the span from there
            Vector3D toStartPoint  = Point3D.ZeroPoint3D - arcStartPoint;
            var lineStartLocal = lineStart;
            var lineEndLocal = lineEnd;
            var localRadius = arcSegment.Radius;
            var circleCenter = arcStartPoint + arcSegment.ToCircumcenter;

            // do intersection with the full circle
            List<Point3D> intersections = GetIntersectionsLineCircle(lineStartLocal, lineEndLocal, localRadius, circleCenter,
                shouldLieOnLineSegment, epsilon);
            if (intersections.Count == 0)
            {
                return new List<Point3D>();
            }

            // and then for each result from the intersection, determine if it is on the angle span
            var resultList = new List<Point3D>();
            // Each circle hit is checked against the span separately, so one, both or neither may
            // be kept.
            var intersectionIsOnSpan = arcSegment.IsPointOnSegment(Point3D.ZeroPoint3D, intersections[0] + toStartPoint, out var _);
            if (intersections.Count < 2)
            {
                if (intersectionIsOnSpan)
                {
                    resultList.Add(intersections[0]);
                }
            }
            else
            {
                var secondIntersectionIsOnSpan = arcSegment.IsPointOnSegment(Point3D.ZeroPoint3D, intersections[1] + toStartPoint, out var _);

                if (intersectionIsOnSpan && secondIntersectionIsOnSpan)
                {
                    resultList = intersections;
                }
                else if (intersectionIsOnSpan)
                {
                    resultList.Add(intersections[0]);
                }
                else if (secondIntersectionIsOnSpan)
                {
                    resultList.Add(intersections[1]);
                }
            }

            return resultList;
        }

        /// <summary>
        /// An empty list means no hit. A single hit is a tangent, within epsilon. Otherwise up to
        /// two hits are returned, ordered along the line direction.
        /// </summary>
        public static List<Point3D> GetIntersectionsLineCircle(Point3D lineStart, Point3D lineEnd, double circleRadius,
            Point3D circleCenter, bool shouldOnLine, double epsilon)
        {
            Vector3D dirLine = lineEnd - lineStart;

            // calculate the closest point on the line to the circle center: this will be different to the origin if
            // the line does not pass through it
            Point3D closestPointOnLine = circleCenter.GetScalarProjectedPointOnLine(lineStart, lineEnd);
            var distanceToCircleCenter = (closestPointOnLine - circleCenter).Length;
            var intersections = new List<Point3D>();

            if (circleRadius.AlmostEqual(distanceToCircleCenter,
                epsilon))
            {
                // tangent case - only one solution and no further checking is required
                if (!shouldOnLine || GeometryUtils.IsPointOnLine(closestPointOnLine, lineStart, lineEnd, epsilon))
                {
                    intersections.Add(closestPointOnLine);
                }
            }
            else if (circleRadius > distanceToCircleCenter)
            {
                // lucky bastard - two solutions
                // use magic trigonometry or our line's normed direction and the distances we already calculated
                // to compute intersections
                var sideLengthFromClosestPointOnLineToIntersection
                    = Math.Sqrt(circleRadius * circleRadius - distanceToCircleCenter * distanceToCircleCenter);
                // A zero-length line has no direction to normalise.
                Vector3D normedDirLine = dirLine.Normalized;
                Point3D intersect1 = closestPointOnLine - normedDirLine * sideLengthFromClosestPointOnLineToIntersection;
                Point3D intersect2 = closestPointOnLine + normedDirLine * sideLengthFromClosestPointOnLineToIntersection;

                if (!shouldOnLine)
                {
                    intersections.Add(intersect1);
                    intersections.Add(intersect2);
                }
                else
                {
                    if (GeometryUtils.IsPointOnLine(intersect1, lineStart, lineEnd, epsilon))
                    {
                        intersections.Add(intersect1);
                    }

                    if (GeometryUtils.IsPointOnLine(intersect2, lineStart, lineEnd, epsilon))
                    {
                        intersections.Add(intersect2);
                    }
                }
            }

            return intersections;
        }

        /// <summary>
        /// Tries simplification levels from Level5 down to Level0 and returns the first box that is
        /// not null, or null if none gives one.
        /// </summary>
        public static BoundingBox GetBoundingBox(ProfilePart profilePart)
        {
            var normedCalc = new ProfilePartNormedBoundingBoxCalculatorPart();
            foreach (LogiKalSimplificationLevel level in EnumIterator.Iterate(LogiKalSimplificationLevel.Five, LogiKalSimplificationLevel.Original))
            {
                BoundingBox box = normedCalc.Calculate(profilePart, level);
                if (box != null)
                {
                    return box;
                }
            }

            return null;
        }

        public static IReadOnlyList<Point3D> DetermineCutPoints(BoundingBox boundingBox, Plane plane)
        {
            if (boundingBox == null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            if (plane == null)
            {
                throw new ArgumentNullException(nameof(plane));
            }

            // Box corners lying on the plane are found by several edges, so hits within 0.002 are
            // merged into one.
            return boundingBox.GetEdges()
                .Select(points => CalculateIntersectionPoint(plane, points.vertex1, points.vertex2))
                .Where(point => point.HasValue)
                .Select(point => point.Value)
                .Distinct(new Point3DEqualityComparer(0.002))
                .ToList();
        }
    }
}
