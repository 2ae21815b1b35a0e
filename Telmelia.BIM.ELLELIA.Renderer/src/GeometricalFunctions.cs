using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Renderer
{
    public static class GeometricalFunctions
    {
        public static List<Vector2> MirrorAlongYAxis(IReadOnlyList<Vector2> points)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));

            // Mirrors each point through the Vector2 overload, returning a new list in the same
            // order.
            return points.Select(MirrorAlongYAxis).ToList();
        }
        public static Vector2 MirrorAlongYAxis(Vector2 vector)
        {
            return new Vector2(-vector.X, vector.Y);
        }

        /// <summary>
        /// Negating int.MinValue overflows back to itself.
        /// </summary>
        public static Point MirrorAlongYAxis(Point vector)
        {
            return new Point(-vector.X, vector.Y);
        }

        /// <summary>
        /// Returns the unsigned angle in radians, 0 to pi, so direction is lost. A zero-length
        /// input divides by zero and yields NaN; a cosine pushed past ±1 by rounding is clamped.
        /// </summary>
        public static float CalculateAngleBetweenTwoVectors(Vector2 vectorA, Vector2 vectorB)
        {
            return (float)Math.Acos(Math.Max(-1.0, Math.Min(1.0, (vectorA.X * vectorB.X + vectorA.Y * vectorB.Y) / (vectorA.Length() * vectorB.Length()))));
        }
    }

}
