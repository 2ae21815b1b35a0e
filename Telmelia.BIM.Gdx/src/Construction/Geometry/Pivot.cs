/*
 * Mutable frame of three axis vectors, starting as the unit axes, that can be copied, compared
 * within a tolerance and transformed by a matrix. Its axes are not normalized, so they can carry
 * lengths as well as directions.
 */
using System;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public sealed class Pivot : IPivot, ITransformable, ICloneable, IEquatable<IPivot>, IEpsilonEquatable<IPivot>
    {
        public Vector3D X { get; set; } = Vector3D.UnitVectorX;

        public Vector3D Y { get; set; } = Vector3D.UnitVectorY;

        public Vector3D Z { get; set; } = Vector3D.UnitVectorZ;

        public Pivot()
        {
        }

        public Pivot(Pivot from)
            :this()
        {
            if(from == null)
                throw new ArgumentNullException(nameof(from));

            X = from.X;
            Y = from.Y;
            Z = from.Z;
        }

        public object Clone()
        {
            return new Pivot(this);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(X, Y, Z);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPivot);
        }

        /// <summary>
        /// Accepts any IPivot, so a PivotNormal with the same axes compares equal from this side.
        /// </summary>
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
        /// Each axis is multiplied by the matrix on its own, with no normalization, so scaling in
        /// the matrix changes the axis lengths.
        /// </summary>
        public void Transform(Matrix3D matrix)
        {
            X = matrix * X;
            Y = matrix * Y;
            Z = matrix * Z; 
        }
    }
}
