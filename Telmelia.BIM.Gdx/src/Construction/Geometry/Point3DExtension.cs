/*
 * Extension methods for Point3D covering Euclidean distance, projecting a point onto a line,
 * component-wise minimum and maximum, and dropping Z. GetDistanceTo takes the square root of
 * GetDistanceSquaredTo. GetScalarProjectedPointOnLine builds on
 * Vector3DExtension.GetScalarProjectionOn. GetMinPoint, GetMaxPoint, Min and Max all go through
 * the private Get helper, which folds Math.Min or Math.Max over each axis separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public static class Point3DExtension
    {
        public static double GetDistanceTo(this Point3D point3D, Point3D otherPoint)
        {
            return Math.Sqrt(GetDistanceSquaredTo(point3D, otherPoint));
        }

        /// <summary>
        /// Skips the square root, so comparing by this value orders distances like GetDistanceTo
        /// does; from (0,0,0) to (1,2,2) it returns 9 where GetDistanceTo returns 3.
        /// </summary>
        public static double GetDistanceSquaredTo(this Point3D point, Point3D otherPoint)
        {
            var dX = otherPoint.X - point.X;
            var dY = otherPoint.Y - point.Y;
            var dZ = otherPoint.Z - point.Z;
            return dX * dX + dY * dY + dZ * dZ;
        }

        /// <summary>
        /// Calculates projected <see cref="Point3D"/> of the receiver point on the line
        /// described by the points <paramref name="lineStart"/> and <paramref name="lineEnd"/>.
        /// </summary>
        /// <param name="point">Point to project onto the line described by the following
        /// parameters.</param>
        /// <param name="lineStart">First <see cref="Point3D"/> of the line.</param>
        /// <param name="lineEnd">Second <see cref="Point3D"/> of the line.</param>
        public static Point3D GetScalarProjectedPointOnLine(this Point3D point, Point3D lineStart,
                                                            Point3D lineEnd)
        {
            // Coinciding ends within DoubleEps.Sp7 give no line direction, so they are rejected
            // here before the projection's zero-vector check is reached.
            if (lineStart.AlmostEqual(lineEnd, DoubleEps.Sp7))
            {
                throw new ArgumentException(string.Format("{0} must differ from {1}.", lineStart, lineEnd));
            }

            // Is the point already on the line ...
            if (point.AlmostEqual(lineStart, DoubleEps.Sp7))
            {
                // ... in this case we simply return the input
                return point;
            }

            // The early return above matters because a point at lineStart would make pointDelta a
            // zero vector, which GetScalarProjectionOn rejects. With start (0,0,0), end (4,0,0)
            // and point (2,3,0), the projection of (2,3,0) is (2,0,0), and the result is (2,0,0).
            var lineDelta = lineEnd - lineStart;
            var pointDelta = point - lineStart;
            var scalarProjection = pointDelta.GetScalarProjectionOn(lineDelta);
            return scalarProjection + lineStart;
        }

        /// <summary>
        /// Throws on a null list, a null function or an empty list. A single point comes back as
        /// is. Otherwise every axis is reduced on its own, so Math.Min over (1,5,2) and (3,0,4)
        /// gives (1,0,2), which need not be one of the inputs.
        /// </summary>
        private static Point3D Get(
            IReadOnlyList<Point3D> points,
            Func<double, double, double> getFunc)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }
            if(getFunc == null)
            {
                throw new ArgumentNullException(nameof(getFunc));
            }

            if (!points.Any())
            {
                throw new ArgumentException(nameof(points));
            }

            var result = points[0];

            for (var i = 1; i < points.Count; i++)
            {
                var current = points[i];
                result.X = getFunc(result.X, current.X);
                result.Y = getFunc(result.Y, current.Y);
                result.Z = getFunc(result.Z, current.Z);
            }

            return result;
        }

        public static Point3D GetMinPoint(this IReadOnlyList<Point3D> points)
        {
            return Get(points, Math.Min);
        }

        public static Point3D GetMaxPoint(this IReadOnlyList<Point3D> points)
        {
            return Get(points, Math.Max);
        }

        public static Point3D Min(this Point3D point, Point3D otherPoint)
        {
            return Get(new [] {point, otherPoint}, Math.Min);
        }

        public static Point3D Max(this Point3D point, Point3D otherPoint)
        {
            return Get(new[] { point, otherPoint }, Math.Max);
        }

        public static Point3D WithoutZ(this Point3D point)
        {
            return new Point3D(point.X, point.Y, 0);
        }
    }
}
