using System;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Spatial
{
    /// <summary>
    /// Represents a vector (direction and length) in 3D coordinate system; the counterpart of
    /// <see cref="Point3D"/>.
    /// </summary>
    public struct Vector3D
    {
        /// <summary>
        /// Mutable value type like <see cref="Point3D"/>: changing a copy does not change the
        /// original.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Gets the components of the Vector3D; X = 0, Y = 1, Z = 2.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when an invalid component is passed</exception>
        public double this[byte component] =>
            component switch
            {
                0 => X,
                1 => Y,
                2 => Z,
                _ => throw new ArgumentException($"Invalid component in _component: {component}"),
            };

        #region static properties

        public static Vector3D ZeroVector => new Vector3D(0, 0, 0);
        public static Vector3D UnitVectorX => new Vector3D(1, 0, 0);
        public static Vector3D UnitVectorY => new Vector3D(0, 1, 0);
        public static Vector3D UnitVectorZ => new Vector3D(0, 0, 1);

        #endregion //static properties

        #region inspectors

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// The vector scaled to length 1; a zero vector gives NaN components.
        /// </summary>
        public Vector3D Normalized
        {
            get
            {
                var length = Length;
                return new Vector3D(X / length, Y / length, Z / length);
            }
        }

        public Vector3D Negated => new Vector3D(-X, -Y, -Z);

        public double GetScalarProduct(Vector3D other) => X * other.X + Y * other.Y + Z * other.Z;

        /// <summary>
        /// Right-handed cross product: X cross Y gives Z.
        /// </summary>
        public Vector3D GetCrossProduct(Vector3D other) =>
            new Vector3D(Y * other.Z - Z * other.Y,
                         Z * other.X - X * other.Z,
                         X * other.Y - Y * other.X);

        /// <summary>
        /// True when the directions are at right angles: the cosine of the angle between them is
        /// within epsilon of zero. A zero vector counts as perpendicular to every vector.
        /// </summary>
        public bool IsPerpendicularTo(Vector3D other, double epsilon = Matrix3D.Matrix3DEpsilon)
        {
            var lengths = Length * other.Length;
            if (lengths.AlmostZero(epsilon))
                return true;
            return Math.Abs(GetScalarProduct(other) / lengths) <= epsilon;
        }

        #endregion //inspectors

        #region comparing vectors

        /// <summary>
        /// Checks if the vectors are almost equal, component by component, with the given precision.
        /// </summary>
        public bool AlmostEqual(Vector3D other, double epsilon = 0.00001) =>
            X.AlmostEqual(other.X, epsilon) && Y.AlmostEqual(other.Y, epsilon) && Z.AlmostEqual(other.Z, epsilon);

        /// <summary>
        /// Equality is tolerant like <see cref="Point3D"/>'s (0.00001 per component).
        /// </summary>
        public bool Equals(Vector3D other) => AlmostEqual(other);

        public override bool Equals(object obj) => obj is Vector3D vector && Equals(vector);

        public override int GetHashCode() => HashCodeHelper.Generate(X, Y, Z);

        public static bool operator ==(Vector3D a, Vector3D b) => a.Equals(b);

        public static bool operator !=(Vector3D a, Vector3D b) => !a.Equals(b);

        #endregion //comparing vectors

        #region operators

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3D operator -(Vector3D a, Vector3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3D operator -(Vector3D a) => a.Negated;

        public static Vector3D operator *(double factor, Vector3D v) => new Vector3D(factor * v.X, factor * v.Y, factor * v.Z);

        public static Vector3D operator *(Vector3D v, double factor) => factor * v;

        public static Vector3D operator /(Vector3D v, double divisor) => new Vector3D(v.X / divisor, v.Y / divisor, v.Z / divisor);

        /// <summary>
        /// The scalar (dot) product.
        /// </summary>
        public static double operator *(Vector3D a, Vector3D b) => a.GetScalarProduct(b);

        /// <summary>
        /// Applies the linear (upper 3x3) part of the matrix only: a vector is a direction, so the
        /// translation does not move it. <see cref="Point3D"/> adds the translation itself.
        /// </summary>
        public static Vector3D operator *(Matrix3D m, Vector3D v) =>
            new Vector3D(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                         m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                         m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);

        /// <summary>
        /// The row vector times the linear (upper 3x3) part of the matrix, i.e. the transposed
        /// matrix applied to the vector: with a rotation matrix this turns the vector the other
        /// way round than <c>matrix * vector</c>.
        /// </summary>
        public static Vector3D operator *(Vector3D v, Matrix3D m) =>
            new Vector3D(v.X * m[0, 0] + v.Y * m[1, 0] + v.Z * m[2, 0],
                         v.X * m[0, 1] + v.Y * m[1, 1] + v.Z * m[2, 1],
                         v.X * m[0, 2] + v.Y * m[1, 2] + v.Z * m[2, 2]);

        #endregion //operators

        public override string ToString() => FormattableString.Invariant($"({X:0.00}; {Y:0.00}; {Z:0.00})");
    }
}
