/*
 * Orthonormal frame whose axes can only be set through the factories, the default constructor or
 * Transform. Each factory normalizes its first vector, removes that direction from the second and
 * normalizes it, then builds the third axis by a cross product in the order that keeps the frame
 * right-handed.
 */
using System;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public sealed class PivotNormal : IPivot, ITransformable, ICloneable, IEquatable<IPivot>, IEpsilonEquatable<IPivot>
    {
        private Vector3D _x;

        private Vector3D _y;

        private Vector3D _z;

        public Vector3D X => _x;

        public Vector3D Y => _y;

        public Vector3D Z => _z;

        public PivotNormal()
            :this(Vector3D.UnitVectorX, Vector3D.UnitVectorY, Vector3D.UnitVectorZ)
        {
        }

        public static PivotNormal FromXy(Vector3D x, Vector3D y)
        {
            Orthonormalize(ref x, ref y);

            return new PivotNormal(x, y, x.GetCrossProduct(y));
        }

        /// <summary>
        /// The missing x axis is y × z, matching the cyclic order x, y, z.
        /// </summary>
        public static PivotNormal FromYz(Vector3D y, Vector3D z)
        {
            Orthonormalize(ref y, ref z);

            return new PivotNormal(y.GetCrossProduct(z), y, z);
        }

        /// <summary>
        /// The missing y axis is z × x, again following the cyclic order.
        /// </summary>
        public static PivotNormal FromZx(Vector3D z, Vector3D x)
        {
            Orthonormalize(ref z, ref x);

            return new PivotNormal(x, z.GetCrossProduct(x), z);
        }

        public object Clone()
        {
            return new PivotNormal(X, Y, Z);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(X, Y, Z);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPivot);
        }

        public bool Equals(IPivot other)
        {
            return AlmostEqual(other, double.Epsilon);
        }

        public bool AlmostEqual(IPivot other, double epsilon)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return X.AlmostEqual(other.X, epsilon) 
                && Y.AlmostEqual(other.Y, epsilon) 
                && Z.AlmostEqual(other.Z, epsilon);
        }

        /// <summary>
        /// Only x and y are transformed; they are re-orthonormalized and z is rebuilt from them, so
        /// scale or shear in the matrix is dropped from the result.
        /// </summary>
        public void Transform(Matrix3D matrix)
        {
            _x = matrix * _x;
            _y = matrix * _y;

            Orthonormalize(ref _x, ref _y);

            _z = _x.GetCrossProduct(_y); 
        }

        /// <summary>
        /// Stores the vectors as given with no normalization; callers supply unit vectors or the
        /// output of Orthonormalize.
        /// </summary>
        private PivotNormal(Vector3D x, Vector3D y, Vector3D z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Gram-Schmidt step: for u0 = (2,0,0) and u1 = (1,1,0), u0 becomes (1,0,0) and u1 becomes
        /// (1,1,0) − 1·(1,0,0) = (0,1,0); if u1 is parallel to u0 the remainder before normalizing
        /// is the zero vector.
        /// </summary>
        private static void Orthonormalize(ref Vector3D u0, ref Vector3D u1)
        {
            u0 = u0.Normalized;
            u1 = (u1 - u1.GetScalarProduct(u0) * u0).Normalized;
        }
    }
}
