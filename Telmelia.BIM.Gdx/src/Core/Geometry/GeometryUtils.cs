using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Shared.Math;
using System;
using System.Linq;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    public static class GeometryUtils
    {
        /// <summary>
        /// Creates orthonormal basis vectors for a given normal vector.
        /// </summary>
        /// <param name="n">Normal to whom vectors should perpendicular.</param>
        /// <param name="b1">Output: Vector which is perpendicular to the normal.</param>
        /// <param name="b2">Output: Vector which is perpendicular to the normal.</param>
        public static void CreateOrthonormalBasis(Vector3D n, out Vector3D b1, out Vector3D b2)
        {
            // n must be a unit vector. Choosing the sign from n.Z keeps |sign + n.Z| at 1 or more,
            // so the division never nears zero. Example: n = (0,0,1) gives b1 = (1,0,0) and b2 =
            // (0,1,0). n = (0,0,-1) gives b1 = (1,0,0) and b2 = (0,-1,0).
            var sign = (n.Z >= 0) ? 1.0 : -1.0;
            var a = -1.0 / (sign + n.Z);
            var b = n.X * n.Y * a;

            b1 = new Vector3D(1.0 + sign * n.X * n.X * a, sign * b, -sign * n.X);
            b2 = new Vector3D(b, sign + n.Y * n.Y * a, -n.Y);
        }

        /// <summary>
        /// Calculates circumcenter
        /// </summary>
        /// <param name="a">First point</param>
        /// <param name="b">Second point</param>
        /// <param name="c">Third point</param>
        /// <returns>Point3D of the arc center from circumcenter</returns>
        public static Point3D GetCircumcenter(Point3D a, Point3D b, Point3D c)
        {
            var ca = b - a;
            var ba = c - a;

            var caLengthSquared = ca.GetScalarProduct(ca);
            var baLengthSquared = ba.GetScalarProduct(ba);

            var crossVector = ca.GetCrossProduct(ba);

            // For collinear points the cross product is zero, so this factor becomes infinite and
            // the result has no finite coordinates.
            var crossFactor = (0.5 / crossVector.GetScalarProduct(crossVector));

            return a + crossFactor * (baLengthSquared * crossVector.GetCrossProduct(ca) +
                                      caLengthSquared * ba.GetCrossProduct(crossVector));
        }

        /// <summary>
        /// DotProduct method was replaced by ScalarProduct.
        /// If we use the old method from MathNet we lose precision (when working with doubles).
        /// This method has its own calculation.
        /// </summary>
        /// <param name="vector1">Vector1 to compute the angle for.</param>
        /// <param name="vector2">Vector2 to compute the angle for.</param>
        /// <param name="rotationAxis">Axis to compute angle around</param>
        /// <returns>The angle between two vectors.</returns>
        public static double GetAngleBetweenVectors(Vector3D vector1, Vector3D vector2, Vector3D rotationAxis)
        {
            // The cosine and sine are both scaled by the two vector lengths, so Atan2 needs no
            // normalisation. Snapping tiny values to 0 makes right and straight angles come out
            // exact.
            double cosAngle = vector1.GetScalarProduct(vector2);
            if (cosAngle.AlmostEqual(0.0))
            {
                cosAngle = 0;
            }

            // The length of the cross product gives the sine of the angle between the vectors, multiplied by the
            // lengths of both the vectors. First we only need the direction of the vector, so we can normalize it.
            // We need to know whether the vectors are rotated clock- or counter-clockwise, so we need to project
            // the cross product onto the rotation axis.
            // We can use the scalar product and the length of a normalized vector for this.
            double sinAngle = rotationAxis.Normalized.GetScalarProduct(vector1.GetCrossProduct(vector2));
            if (sinAngle.AlmostEqual(0.0))
            {
                sinAngle = 0;
            }

            // The result lies in [0, 2pi). Example: X to Y about +Z gives pi/2, and about -Z it
            // gives -pi/2, wrapped to 3pi/2.
            return WrapTo2Pi(Math.Atan2(sinAngle, cosAngle));
        }

        /// <summary>
        /// This method should be used only for vectors in one plane!!!
        /// </summary>
        /// <param name="vector1">Vector1 to compute the angle for.</param>
        /// <param name="vector2">Vector2 to compute the angle for.</param>
        /// <param name="isCounterClockwise">Indication whether the angle is calculated in counterclockwise or clockwise mode.</param>
        /// <returns>The angle between two vectors.</returns>
        public static double GetAngleBetweenVectors(Vector3D vector1, Vector3D vector2, bool isCounterClockwise)
        {
            double dotProduct = vector1.GetScalarProduct(vector2);
            var len = vector1.Length * vector2.Length;
            if (len.AlmostEqual(0.0, DoubleEps.Sp7))
            {
                throw new InvalidOperationException("Length should not be 0");
            }

            var arcCosine = Math.Acos(Math.Max(-1.0, Math.Min(1.0, dotProduct / len)));

            double perpDotProduct = vector1.GetPerpDotProduct(vector2);

            // The sign of the perp dot product gives the turn direction. When it differs from the
            // requested direction, the reflex angle 2pi - acos is returned.
            if ((perpDotProduct > 0) != isCounterClockwise)
            {
                arcCosine = (2 * Math.PI) - arcCosine;
            }

            return arcCosine;
        }

        /// <summary>
        /// Calculates whether point is on the line with tolerance.
        /// </summary>
        /// <param name="point">Point1.</param>
        /// <param name="lineStart">First point of the line.</param>
        /// <param name="lineEnd">Last point of the line.</param>
        /// <param name="epsilon">Error tolerance.</param>
        /// <returns>True if points is on the line, false otherwise.</returns>
        public static bool IsPointOnLine(Point3D point, Point3D lineStart, Point3D lineEnd, double epsilon)
            => (point.GetDistanceTo(lineStart) + point.GetDistanceTo(lineEnd)).AlmostEqual(lineStart.GetDistanceTo(lineEnd), epsilon);

        /// <summary>
        /// Wraps double value to 0 - 2pi interval.
        /// Safety check - if result is near to 2pi it sets to 0.
        /// </summary>
        /// <param name="angle">Value to be wrapped.</param>
        /// <returns>Wrapped value.</returns>
        public static double WrapTo2Pi(double angle)
        {
            // C# % keeps the sign of the dividend, so negative input needs 2pi added. Example:
            // -pi/2 becomes 3pi/2.
            double d = angle % (Math.PI * 2);
            if (d < 0.0)
            {
                d += Math.PI * 2;
            }

            // Values just under 2pi are set to 0 so that a full turn and no turn compare equal.
            if (d.AlmostEqual(Math.PI * 2))
            {
                d = 0;
            }

            return d;
        }

        /// <summary>
        /// Calculates whether point is on the line with tolerance. Also returns position on line.
        /// </summary>
        /// <param name="point">Point1.</param>
        /// <param name="lineStart">First point of the line.</param>
        /// <param name="lineEnd">Last point of the line.</param>
        /// <param name="position">Position of projected point on line [0, 1]. If point is not on a line [min, max].</param>
        /// <param name="epsilon">Error tolerance.</param>
        /// <returns>True if points is on the line, false otherwise.</returns>
        public static bool IsPointOnLine(Point3D point, Point3D lineStart, Point3D lineEnd, out double position, double epsilon)
        {
            var d = lineStart.GetDistanceTo(lineEnd);
            var d_0 = point.GetDistanceTo(lineStart);
            var d_1 = point.GetDistanceTo(lineEnd);
            // Position is an unsigned ratio of distances from the start. Example: on a segment of
            // length 4, a point 1 from the start gives 0.25.
            position = d_0 / d;
            return (d_0 + d_1).AlmostEqual(d, epsilon);
        }
    }
}
