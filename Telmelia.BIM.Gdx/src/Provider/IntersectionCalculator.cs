/*
 * Computes geometric intersections: a segment with a plane, two lines in the XY plane, a line with
 * a circle or circular arc, and the points where a plane cuts the edges of a bounding box. All
 * methods are static and keep no state, so they can be called in any order. DetermineCutPoints
 * runs each box edge through CalculateIntersectionPoint and merges near-equal hits.
 * GetIntersectionsLineArc intersects the line with the arc's full circle through
 * GetIntersectionsLineCircle, then keeps only the hits that lie on the arc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Provider
{
    public static class IntersectionCalculator
    {
        /// <summary>
        /// Returns null when the segment is parallel to the plane or the crossing falls outside the
        /// segment. For plane z = 0 with normal (0,0,1), start (0,0,-1) and end (0,0,3): direction
        /// is (0,0,4), f = 1 / 4 = 0.25, and the result is (0,0,0).
        /// </summary>
        public static Point3D? CalculateIntersectionPoint(Plane plane, Point3D startPoint, Point3D endPoint, double epsilon = 1e-10)
        {
            if (plane == null)
                throw new ArgumentNullException(nameof(plane));

            var direction = endPoint - startPoint;
            // This parallel check uses a fixed 1e-05 tolerance, not epsilon, and also keeps the
            // dot product in the division below away from zero.
            if (plane.Normal.IsPerpendicularTo(direction, 1e-05))
                return null;

            var v = startPoint - plane.PointOnPlane;

            // f solves n·(start + f·direction - pointOnPlane) = 0, so it is the fraction of the
            // way from startPoint to endPoint where the plane is crossed.
            var f = plane.Normal.Negated * v / (plane.Normal * direction);

            // Only f in [0, 1], widened by epsilon, lies on the segment.
            if (f.CompareWith(0d, epsilon) == -1 || f.CompareWith(1d, epsilon) == 1)
                return null;

            return startPoint + direction * f;
        }

        /// <summary>
        /// Uses only X and Y. The out factors are parameters along each infinite line (0 at start,
        /// 1 at end) and are not clamped to [0, 1]. For A (0,0)-(2,0) and B (1,-1)-(1,1), the
        /// denominator is 4 and both numerators are 2, so both factors are 0.5 and the lines meet
        /// at (1,0).
        /// </summary>
        public static RelationType GetIntersectionLineLine(Point3D startA, Point3D endA, Point3D startB, Point3D endB, double epsilon, out double intersectionFactorA, out double intersectionFactorB)
        {
            var directionA = endA - startA;
            var directionB = endB - startB;
            var starts = startA - startB;
            
            // The denominator is the 2D cross product of the directions. The numerators come from
            // solving startA + tA·directionA = startB + tB·directionB by Cramer's rule.
            var denominator = directionB.Y * directionA.X - directionB.X * directionA.Y;
            var aNominator = directionB.X * starts.Y - directionB.Y * starts.X;
            var bNominator = directionA.X * starts.Y - directionA.Y * starts.X;

            // When all three values are near zero, the lines are collinear and are reported as
            // Inside with both factors 0. Epsilon is compared with cross products, which scale
            // with the product of the lengths, not with a distance.
            if (Math.Abs(aNominator) < epsilon && Math.Abs(bNominator) < epsilon && Math.Abs(denominator) < epsilon)
            {
                intersectionFactorA = 0;
                intersectionFactorB = 0;
                return RelationType.Inside;
            }

            // Parallel, distinct lines share no point. The factors are zeroed only because out
            // parameters must be assigned.
            if (Math.Abs(denominator) < epsilon)
            {
                intersectionFactorA = 0;
                intersectionFactorB = 0;
                return RelationType.Parallel;
            }

            intersectionFactorA = aNominator / denominator;
            intersectionFactorB = bNominator / denominator;
            return RelationType.Intersection;
        }

        /// <summary>
        /// Hits off the arc are dropped, and the hits that remain keep the order
        /// GetIntersectionsLineCircle gave them. The result is empty when the line misses the
        /// circle or every hit is off the arc.
        /// </summary>
        public static List<Point3D> GetIntersectionsLineArc(Point3D lineStart, Point3D lineEnd, Point3D arcStartPoint,
            ArcSegment arcSegment, bool shouldLieOnLineSegment,
            double epsilon)
        {
            if (arcSegment == null)
                throw new ArgumentNullException(nameof(arcSegment));

            // The arc's vectors are relative to its start point: the circle is centred at the start
            // point plus the vector to the circumcenter, and the hits are checked from there.
            Vector3D toStartPoint = Point3D.ZeroPoint3D - arcStartPoint;

            var intersections = GetIntersectionsLineCircle(lineStart, lineEnd, arcSegment.Radius,
                arcStartPoint + arcSegment.ToCircumcenter, shouldLieOnLineSegment, epsilon);

            if (intersections.Count == 0)
                return new List<Point3D>();

            var result = new List<Point3D>();

            // Shifting by toStartPoint expresses each hit relative to the arc start, which matches
            // the zero origin passed to IsPointOnSegment.
            bool isStartAt = arcSegment.IsPointOnSegment(Point3D.ZeroPoint3D, intersections[0] + toStartPoint, out _);
            if (intersections.Count < 2)
            {
                if (isStartAt)
                    result.Add(intersections[0]);
            }
            else
            {
                bool isEndAt = arcSegment.IsPointOnSegment(Point3D.ZeroPoint3D, intersections[1] + toStartPoint, out _);
                // When both hits are on the arc, the list from GetIntersectionsLineCircle itself
                // is returned.
                if (isStartAt && isEndAt)
                    result = intersections;
                else if (isStartAt)
                    result.Add(intersections[0]);
                else if (isEndAt)
                    result.Add(intersections[1]);
            }

            return result;
        }

        /// <summary>
        /// Determines common points between line and circle
        /// </summary>
        /// <param name="lineStart">Point on line</param>
        /// <param name="lineEnd">Point on line</param>
        /// <param name="circleRadius">Radius of the circle</param>
        /// <param name="circleCenter">Center of the circle</param>
        /// <param name="shouldOnLine">Whether determined common points should only lie within [lineStart, lineEnd] range</param>
        /// <param name="epsilon">Distance error</param>
        /// <returns>All common points between line and circle</returns>
        public static List<Point3D> GetIntersectionsLineCircle(Point3D lineStart, Point3D lineEnd, double circleRadius,
            Point3D circleCenter,
            bool shouldOnLine, double epsilon)
        {
            var lineDirection = lineEnd - lineStart;
            // The distance d from the centre to its projection on the line picks the case. If d
            // equals the radius within epsilon, the line is tangent and there is one point; if d
            // is smaller there are two points; if d is larger there are none.
            var projectedCenter = circleCenter.GetScalarProjectedPointOnLine(lineStart, lineEnd);
            var distanceFromProjectedCenterToTheCenter = (projectedCenter - circleCenter).Length;

            var result = new List<Point3D>();

            if (circleRadius.AlmostEqual(distanceFromProjectedCenterToTheCenter, epsilon))
            {
                if (!shouldOnLine || projectedCenter.IsPointOnLine(lineStart, lineEnd, epsilon))
                    result.Add(projectedCenter);
            }
            else if (circleRadius > distanceFromProjectedCenterToTheCenter)
            {
                // Half the chord length, by Pythagoras. For radius 5 and d = 3 it is 4.
                var xFactor = Math.Sqrt(circleRadius * circleRadius - distanceFromProjectedCenterToTheCenter * distanceFromProjectedCenterToTheCenter);
                var direction = lineDirection.Normalized;

                // The first hit lies toward lineStart and the second toward lineEnd, which fixes
                // the order of the result.
                var firstIntersection = projectedCenter - direction * xFactor;
                var secondIntersection = projectedCenter + direction * xFactor;

                if (!shouldOnLine)
                {
                    result.Add(firstIntersection);
                    result.Add(secondIntersection);
                }
                else
                {
                    // Each hit is tested on its own, so a segment that ends inside the circle
                    // keeps only the hit it reaches.
                    bool firstIsOnLine = firstIntersection.IsPointOnLine(lineStart, lineEnd, epsilon);
                    bool secondIsOnLine = secondIntersection.IsPointOnLine(lineStart, lineEnd, epsilon);

                    if (firstIsOnLine && secondIsOnLine)
                    {
                        result.Add(firstIntersection);
                        result.Add(secondIntersection);
                    }
                    else if (firstIsOnLine)
                        result.Add(firstIntersection);
                    else if (secondIsOnLine)
                        result.Add(secondIntersection);
                }
            }

            return result;
        }

        /// <summary>
        /// Tries the levels EnumIterator yields from Circle to Linear and returns the first
        /// non-null box, or null if every level fails.
        /// </summary>
        public static BoundingBox GetBoundingBox(ProfilePart profilePart)
        {
            var calculator = new ProfilePartNormedBoundingBoxCalculatorPart();
            foreach (var simplification in EnumIterator.Iterate<LogiKalSimplificationLevel>(LogiKalSimplificationLevel.Circle, LogiKalSimplificationLevel.Linear))
            {
                var boundingBox = calculator.Calculate(profilePart, simplification);
                if (boundingBox != null)
                    return boundingBox;
            }

            return null;
        }

        /// <summary>
        /// Edges the plane misses add nothing. A plane through a corner hits several edges at one
        /// point, and the 0.002 tolerance comparer merges such near-equal points. The result
        /// follows the order of GetEdges.
        /// </summary>
        public static IReadOnlyList<Point3D> DetermineCutPoints(BoundingBox boundingBox, Plane plane)
        {
            if (boundingBox == null)
                throw new ArgumentNullException(nameof(boundingBox));
            if (plane == null)
                throw new ArgumentNullException(nameof(plane));

            return boundingBox.GetEdges().
                Select(points => CalculateIntersectionPoint(plane, points.Item1, points.Item2)).Where(point => point.HasValue).Select(point => point.Value)
                .Distinct(new Point3DEqualityComparer(0.002))
                .ToList();
        }
    }
}
