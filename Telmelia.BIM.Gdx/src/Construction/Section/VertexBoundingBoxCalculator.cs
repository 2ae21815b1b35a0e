/*
 * Computes an axis-aligned rectangle enclosing an outline of vertices, where a line vertex
 * contributes its point and an arc vertex is treated as a center (its Point) with sweep angle Dw.
 * CalculateAxisAlignedBoundingBox walks the vertices while carrying the previous end point. Arc
 * vertices go through BuildArcRectangle and TryGetBounding, which rotate the previous point about
 * the center around z to find the arc's end. They keep the start, the end and whichever of the
 * circle's four axis extremes IsPointOnArc accepts. ConstructRectangle turns the overall
 * component-wise min and max into a UvRectangle.
 */
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Construction.Section
{
    /// <summary>
    /// The vertex bounding box calculator.
    /// </summary>
    public static class VertexBoundingBoxCalculator
    {
        /// <summary>
        /// Calculates the axis-aligned bounding box.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        /// <returns>The axis-aligned bounding box.</returns>
        public static UvRectangle CalculateAxisAlignedBoundingBox(IReadOnlyList<Vertex> vertices)
        {
            _ = vertices ?? throw new ArgumentNullException(nameof(vertices));

            // An empty list or a single vertex is rejected here rather than producing a
            // point-sized box.
            if (vertices.Count <= 1) throw new ArgumentOutOfRangeException(nameof(vertices));

            var last = vertices[vertices.Count - 1];
            // Seeds the start of the first segment: the last point when the outline ends with a
            // line, otherwise the first vertex's own point.
            var previousPoint = last.IsArc ? vertices[0].Point : vertices[vertices.Count - 1].Point;

            var points = new List<Point3D>();

            foreach (var vertex in vertices)
            {
                if (vertex.IsLine)
                {
                    points.Add(vertex.Point);
                    previousPoint = vertex.Point;
                }
                else
                {
                    // The out argument moves previousPoint to the computed arc end, so the next
                    // segment starts there. If the arc's box is degenerate, no points are added,
                    // but the end point still carries over.
                    points.AddRange(BuildArcRectangle(previousPoint, vertex.Point, vertex.Dw, out previousPoint));
                }
            }

            // If every vertex was a degenerate arc, points is empty and Aggregate throws
            // InvalidOperationException.
            return ConstructRectangle(points.Aggregate(Point3D.Min), points.Aggregate(Point3D.Max));
        }

        private static List<Point3D> BuildArcRectangle(Point3D previousPoint, Point3D currentPoint, double angle,
            out Point3D endPoint)
        {
            var points = new List<Point3D>();

            if (TryGetBounding(previousPoint, currentPoint, angle, out var min, out var max, out endPoint))
            {
                points.Add(min);
                points.Add(max);
            }

            return points;
        }

        private static bool TryGetBounding(Point3D previousPoint, Point3D currentPoint, double angle, out Point3D min, out Point3D max,
            out Point3D endPoint)
        {
            // Rotation Matrix that defines the direction of the arc
            var rotationMatrix = Matrix3D.RotationMatrix(angle, Vector3D.UnitVectorZ);

            // The direction of the arc
            var direction = previousPoint - currentPoint;

            // Defines the end point of the arc by rotating the direction according to the given angle.
            endPoint = currentPoint + (direction * rotationMatrix);

            // The arc's start and end always bound it, so they are candidates alongside the
            // circle's axis extremes.
            var points = new List<Point3D>
            {
                previousPoint,
                endPoint
            };

            points.AddRange(CalculateExtremePoints(previousPoint, currentPoint));

            // Sentinel seeds that the first accepted point replaces in x and y.
            var minTemp = new Point3D(float.MaxValue, float.MaxValue, 0);
            var maxTemp = new Point3D(float.MinValue, float.MinValue, 0);

            var arcFound = false;

            foreach (var point in points)
            {
                // Candidates outside the swept angular span are skipped. For example, around the
                // origin with a start at angle 0 and an end at π/2 on the dw <= 0 branch, (1,0)
                // and (0,1) are kept, while (-1,0) and (0,-1) are rejected.
                if (!IsPointOnArc(previousPoint, currentPoint, endPoint, point, angle)) continue;

                minTemp = Point3D.Min(minTemp, point);
                maxTemp = Point3D.Max(maxTemp, point);
                arcFound = true;
            }

            if (arcFound == false)
            {
                min = default;
                max = default;
                return false;
            }

            min = minTemp;
            max = maxTemp;
            // A box thinner than 1e-7 in x or y makes the method return false, so
            // BuildArcRectangle adds nothing for that arc.
            var deltaX = max.X - min.X;
            var deltaY = max.Y - min.Y;

            // Check the dimensions of the bounding box
            return !deltaX.AlmostEqual(0, 0.000_000_1f) && !deltaY.AlmostEqual(0, 0.000_000_1f);
        }

        private static List<Point3D> CalculateExtremePoints(Point3D previousPoint, Point3D currentPoint)
        {
            // The radius is the distance from the center to the arc's start. The four candidates
            // are the circle's points at ±radius along x and y, with z set to 0.
            var radius = (previousPoint - currentPoint).Length;

            return new List<Point3D>
            {
                new(currentPoint.X + radius, currentPoint.Y, 0),
                new(currentPoint.X - radius, currentPoint.Y, 0),
                new(currentPoint.X, currentPoint.Y + radius, 0),
                new(currentPoint.X, currentPoint.Y - radius, 0)
            };
        }

        private static UvRectangle ConstructRectangle(Point3D min, Point3D max)
        {
            // The min-to-max span is split onto the unit axes, so the rectangle's U and V are the
            // x and y extents.
            var direction = max - min;
            var pivot = new Pivot
            {
                X = Vector3D.UnitVectorX * direction.X,
                Y = Vector3D.UnitVectorY * direction.Y,
                Z = Vector3D.UnitVectorZ * direction.Z
            };

            return new UvRectangle(min, pivot);
        }
        private static bool IsPointOnArc(Point3D startPoint, Point3D centerPoint, Point3D endPoint, Point3D point, double dw)
        {
            Vector3D startVector = startPoint - centerPoint;
            Vector3D endVector = endPoint - centerPoint;
            Vector3D pointVector = point - centerPoint;

            // Atan2 yields angles in (-π, π], so the span can wrap across ±π. Each branch below
            // switches between an "in between" and an "outside" test depending on whether the
            // start angle exceeds the end angle.
            double startAngle = Math.Atan2(startVector.Y, startVector.X);
            double endAngle = Math.Atan2(endVector.Y, endVector.X);
            double pointAngle = Math.Atan2(pointVector.Y, pointVector.X);

            if (dw > 0)
            {
                if (startAngle > endAngle)
                {
                    return (startAngle >= pointAngle && pointAngle >= endAngle);
                }
                else
                {
                    return (startAngle >= pointAngle || pointAngle >= endAngle);
                }
            }
            else
            {
                if (startAngle > endAngle)
                {
                    return (startAngle <= pointAngle || pointAngle <= endAngle);
                }
                else
                {
                    return (pointAngle >= startAngle && pointAngle <= endAngle);
                }
            }

        }
        
    }

}
