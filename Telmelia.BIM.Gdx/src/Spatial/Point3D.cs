using System;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Spatial
{
    /// <summary>
    /// Represents a point in 3D coordinate system
    /// </summary>
    public struct Point3D
    {
        /// <summary>
        /// Mutable value type: changing a copy does not change the original.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Get or set the components of the Point3D
        /// </summary>
        /// <param name="component">Component to be accessed; X = 0, Y = 1, Z = 2</param>
        /// <exception cref="ArgumentException">Thrown when an invalid parameter is passed</exception>
        public double this[byte component] =>
            component switch
            {
                0 => X,
                1 => Y,
                2 => Z,
                _ => throw new ArgumentException($"Invalid component in _component: {component}"),
            };

        #region static properties

        public static Point3D ZeroPoint3D => new Point3D(0, 0, 0);

        #endregion //static properties

        #region comparing points

        /// <summary>
        /// Equality is tolerant with 0.00001 per component, matching the == operator, so it is not
        /// transitive.
        /// </summary>
        public bool Equals(Point3D other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (obj is Point3D)
            {
                var point = (Point3D)obj;
                return Equals(point);
            }
            return false;
        }

        /// <summary>
        /// Checks if the points are almost equal with the given precision
        /// </summary>
        /// <param name="other">The point to compare to</param>
        /// <param name="epsilon">Epsilon used for the comparison</param>
        public bool AlmostEqual(Point3D other, double epsilon = 0.00001)
        {
            return X.AlmostEqual(other.X, epsilon) && Y.AlmostEqual(other.Y, epsilon) && Z.AlmostEqual(other.Z, epsilon);
        }

        /// <summary>
        /// The hash is built from exact values while equality is tolerant, so points equal within
        /// epsilon can hash differently; hashed lookups may miss near-equal points.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(X, Y, Z);
        }

        public static bool operator ==(Point3D a, Point3D b)
        {
            return a.AlmostEqual(b);
        }

        public static bool operator !=(Point3D a, Point3D b)
        {
            return !a.AlmostEqual(b);
        }

        #endregion //comparing points
        
        #region movements and rotations

        public static Vector3D operator -(Point3D a, Point3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        /// <summary>
        /// Transforms the point using a given transformation matrix.
        /// </summary>
        /// <returns>The transformed point</returns>
        public static Point3D operator *(Matrix3D m, Point3D p)
        {
            // Applies the full matrix to the position vector, then adds the translation again; the
            // result depends on how Matrix3D times Vector3D treats translation, which is not in
            // this file.
            Vector3D posVector = m * (p - ZeroPoint3D) + m.Translation;
            return new Point3D(posVector.X, posVector.Y, posVector.Z);
        }

        /// <summary>
        /// Translates the given point.
        /// </summary>
        /// <param name="p">The current point</param>
        /// <param name="v">The 3D translation vector</param>
        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }

        /// <summary>
        /// Translates the given point.
        /// </summary>
        /// <param name="p">The current point</param>
        /// <param name="v">The 3D translation vector</param>
        public static Point3D operator -(Point3D p, Vector3D v)
        { return p+v.Negated; }


        /// <summary>
        /// Translates the given point.
        /// </summary>
        /// <param name="v">The 3D translation vector</param>
        /// <param name="p">The current point</param>
        public static Point3D operator +(Vector3D v, Point3D p)
        {
            return p + v;
        }

        /// <summary>
        /// Translates the given point.
        /// </summary>
        /// <param name="v">The 3D translation vector</param>
        /// <param name="p">The current point</param>
        public static Point3D operator -(Vector3D v, Point3D p)
        { return p-v; }

        #endregion //movements and rotations

        #region string methods

        public override string ToString() => FormattableString.Invariant($"({X:0.00}; {Y:0.00}; {Z:0.00})");

        #endregion //string methods

        #region type conversions

        public Vector3D AsPositionVector()
        {
            return new Vector3D(X, Y, Z);
        }

        #endregion //type conversions

        #region inspectors (points and method calls)

        /// <summary>
        /// Calculates the distance between two points in space.
        /// </summary>
        /// <param name="otherPoint">The other point in space.</param>
        /// <returns>The distance between both points.</returns>
        public double GetDistanceTo(Point3D otherPoint)
        {
            return Math.Sqrt(GetDistanceSquaredTo(otherPoint));
        }

        /// <summary>
        /// Calculates the squared distance between two points in space.
        /// Calling this method is more efficient than <see cref="GetDistanceTo"/> because it
        /// does not perform a square root operation, so you should use this method when you only
        /// need to compare the relative distances between two points and not the actual distance.
        /// </summary>
        /// <param name="otherPoint">The other point in space.</param>
        /// <returns>The squared distance between both points.</returns>
        public double GetDistanceSquaredTo(Point3D otherPoint)
        {
            double dX = otherPoint.X - X;
            double dY = otherPoint.Y - Y;
            double dZ = otherPoint.Z - Z;

            return dX*dX + dY*dY + dZ*dZ;
        }

        #endregion //inspectors (points and method calls)

        #region project points and method calls

        /// <summary>
        /// Gets the point on a line that is nearest to this point.
        /// </summary>
        /// <param name="lineStart">The start of the line.</param>
        /// <param name="lineEnd">The end of the line.</param>
        /// <returns>The projected point on the line.</returns>
        /// <exception cref="ArgumentException">Thrown when the line is too short.</exception>
        public Point3D GetScalarProjectedPointOnLine(Point3D lineStart, Point3D lineEnd)
        {
            // A line shorter than the tolerance has no direction to project on, so it throws.
            if (lineStart.AlmostEqual(lineEnd, 0.0000001))
            {
                throw new ArgumentException(string.Format("{0} must differ from {1}.", lineStart, lineEnd));
            }

            // A point on the start is returned as is, skipping the projection.
            if (this.AlmostEqual(lineStart, 0.0000001))
            {
                return this;
            }
            // Projection on the infinite line through both points; the result may lie beyond
            // either end.
            return (this - lineStart).GetScalarProjectionOn(lineEnd - lineStart) + lineStart;
        }

        #endregion //project points and method calls

        #region calculations between points

        /// <summary>
        /// Gets the minimum point of two given points so that the result's X, Y and Z components are the minimum
        /// of the two components.
        /// Does not necessarily equal either of the two points.
        /// </summary>
        /// <returns>A point having the minimum X, Y and Z components of two points.</returns>
        public static Point3D Min(Point3D a, Point3D b)
        {
            return new Point3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        }

        /// <summary>
        /// Gets the maximum point of two given points so that the result's X, Y and Z components are the maximum
        /// of the two components.
        /// Does not necessarily equal either of the two points.
        /// </summary>
        /// <returns>A point having the maximum X, Y and Z components of two points.</returns>
        public static Point3D Max(Point3D a, Point3D b)
        {
            return new Point3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }

        #endregion //calculations between points
    }

    /// <summary>
    /// Tolerant point comparer for hashed collections whose epsilon must be positive.
    /// </summary>
    public sealed class Point3DEqualityComparer : System.Collections.Generic.IEqualityComparer<Point3D>
    {
        public double Epsilon { get; }

        public Point3DEqualityComparer(double epsilon)
        {
            if (epsilon <= 0)
                throw new ArgumentOutOfRangeException(nameof(epsilon));
            Epsilon = epsilon;
        }

        public bool Equals(Point3D x, Point3D y)
        {
            return x.X.AlmostEqual(y.X, Epsilon) && x.Y.AlmostEqual(y.Y, Epsilon) && x.Z.AlmostEqual(y.Z, Epsilon);
        }

        public int GetHashCode(Point3D obj)
        {
            // Returns 0 for every point so near-equal points always fall in one bucket and
            // tolerant Equals decides; lookups become linear in the count.
            return 0;
        }
    }
}
