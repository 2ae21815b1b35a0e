using System;
using System.Numerics;

namespace Telmelia.BIM.Shared.Math
{
    /// <summary>
    /// Helper methods to perform common mathematical analyses for lines.
    /// </summary>
    public static class LineUtils
    {
        /// <summary>
        /// Shortest distance from a point to the segment start-end. Outside the segment it is the
        /// distance to the nearer endpoint. If start equals end, neither endpoint branch applies
        /// and the final division is 0/0.
        /// </summary>
        public static double DistanceFromPointToLine(Vector2 point, Vector2 start, Vector2 end)
        {
            var line = new Vector2
            {
                X = end.X - start.X,
                Y = end.Y - start.Y
            };

            var vectorStart = new Vector2
            {
                X = point.X - end.X,
                Y = point.Y - end.Y
            };

            var vectorEnd = new Vector2
            {
                X = point.X - start.X,
                Y = point.Y - start.Y
            };

            // The signs of these dot products with the segment direction show whether the
            // projection falls past the end (valueStart > 0) or before the start (valueEnd < 0).
            var valueStart = line.X * vectorStart.X + line.Y * vectorStart.Y;
            var valueEnd = line.X * vectorEnd.X + line.Y * vectorEnd.Y;

            if (valueStart > 0)
            {
                // Point is lying beyond the end of the line
                var vectorDistance = new Vector2
                {
                    X = point.X - end.X,
                    Y = point.Y - end.Y
                };

                return System.Math.Sqrt((vectorDistance.X * vectorDistance.X) + (vectorDistance.Y * vectorDistance.Y));
            }

            if (valueEnd < 0)
            {
                // Point is lying before the start of the line
                var vectorDistance = new Vector2
                {
                    X = point.X - start.X,
                    Y = point.Y - start.Y
                };

                return System.Math.Sqrt((vectorDistance.X * vectorDistance.X) + (vectorDistance.Y * vectorDistance.Y));
            }

            // Perpendicular distance is |cross product| / length. For example, point (1,1) with
            // segment (0,0)-(2,0) gives |2*1 - 0*1| / 2 = 1.
            return System.Math.Abs(line.X * vectorEnd.Y - line.Y * vectorEnd.X) / System.Math.Sqrt((line.X * line.X) + (line.Y * line.Y));
        }

        /// <summary>
        /// Finds the intersection vector between two lines (given by pairs of two vectors each). The out
        /// parameter will be set to <see cref="Vector2.Zero"/> if the determinant is approximately zero (lines are parallel which
        /// equals no intersection).
        /// </summary>
        /// <param name="line1Vector1">The first vector from the first line.</param>
        /// <param name="line1Vector2">The second vector from the first line.</param>
        /// <param name="line2Vector1">The first vector from the second line.</param>
        /// <param name="line2Vector2">The second vector from the second line.</param>
        /// <param name="intersectionVector">The out parameter that receives the intersection point between the two lines.</param>
        /// <returns><c>true</c> if the two lines are intersecting, <c>false</c> otherwise.</returns>
        public static bool TryGetIntersectionVector(Vector2 line1Vector1, Vector2 line1Vector2, Vector2 line2Vector1, Vector2 line2Vector2, out Vector2 intersectionVector)
        {
            // Each line is written as A*x + B*y = C, through both of its points. These are
            // infinite lines, so the intersection may lie outside both segments.
            var line1A = line1Vector2.Y - line1Vector1.Y;
            var line1B = line1Vector1.X - line1Vector2.X;
            var line1C = line1A * line1Vector1.X + line1B * line1Vector1.Y;

            var line2A = line2Vector2.Y - line2Vector1.Y;
            var line2B = line2Vector1.X - line2Vector2.X;
            var line2C = line2A * line2Vector1.X + line2B * line2Vector1.Y;

            var determinant = line1A * line2B - line2A * line1B;

            // The float determinant is widened to double, so AlmostZero uses 1e-15. Only lines
            // that are exactly or nearly exactly parallel are rejected. Coincident lines are
            // rejected too.
            if (determinant.AlmostZero())
            {
                // Parallel lines don't intersect
                intersectionVector = Vector2.Zero;
                return false;
            }

            // This is Cramer's rule. For example, y=0 through (0,0),(1,0) and x=1 through
            // (1,0),(1,1) give A1=0, B1=-1, C1=0, A2=1, B2=0, C2=1, and det=1, so the result is
            // (1,0).
            var x = (line2B * line1C - line1B * line2C) / determinant;
            var y = (line1A * line2C - line2A * line1C) / determinant;
            intersectionVector = new Vector2(x, y);

            return true;
        }

        /// <summary>
        /// Calculates the position as a ratio (from 0.0 as the very start to 1.0 as the very end) of the distance to the start
        /// against the line's length and checks whether the provided point is lying on the provided line.
        /// </summary>
        /// <param name="point">The point for which the position on the line shall be calculated.</param>
        /// <param name="start">The starting point of the line.</param>
        /// <param name="end">The ending point of the line.</param>
        /// <param name="position">The out parameter assigned with the position on the line.</param>
        /// <returns><c>true</c> if the point lies on the line, <c>false</c> otherwise.</returns>
        public static bool IsPointOnLine(Vector2 point, Vector2 start, Vector2 end, out float position)
        {
            // A zero-length line gives a position of NaN or infinity.
            var lineLength = (end - start).Length();
            var distanceToStart = (start - point).Length();
            var distanceToEnd = (end - point).Length();

            // The position comes from unsigned distances, so it is never negative and can exceed 1
            // for points off the segment. For example, point (1,0) on (0,0)-(4,0) gives 0.25.
            position = distanceToStart / lineLength;
            // A point counts as on the segment only when the two distances add up to the length.
            // With the float epsilon of 1e-7 this is a near-exact test, so rounding alone can make
            // it fail.
            return (distanceToStart + distanceToEnd).AlmostEqual(lineLength);
        }
    }
}
