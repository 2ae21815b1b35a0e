/*
 * Holds an origin point (Zero) together with a pivot that supplies the X, Y and Z axes, and builds
 * mapping matrices from them. Transform moves the origin and changes the pivot in place. Equality
 * checks Zero and Pivot within an epsilon.
 */
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;
using System;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public sealed class CoordinateSystem : ITransformable, ICloneable, IEquatable<CoordinateSystem>, IEpsilonEquatable<CoordinateSystem>
    {
        public CoordinateSystem(IPivot pivot) : this(Point3D.ZeroPoint3D, pivot)
        {
        }

        /// <summary>
        /// The pivot is stored as given, not copied, so it stays shared with the caller. A null
        /// pivot throws.
        /// </summary>
        public CoordinateSystem(Point3D zero, IPivot pivot)
        {
            Zero = zero;
            Pivot = pivot ?? throw new ArgumentNullException(nameof(pivot));
        }

        public CoordinateSystem(CoordinateSystem coordinateSystem) : this(coordinateSystem.Pivot)
        {
            if (coordinateSystem == null)
            {
                throw new ArgumentNullException(nameof(coordinateSystem));
            }

            Zero = coordinateSystem.Zero;
            // The copy gets its own clone of the pivot, so that a Transform on either object does
            // not change the other's pivot.
            Pivot = (IPivot)coordinateSystem.Pivot.Clone();
        }

        public Matrix3D MappingFrom()
        {
            return Matrix3D.MappingFrom(Pivot.X, Pivot.Y, Pivot.Z, Zero);
        }
        // ReSharper disable once InconsistentNaming
        public Matrix3D MappingTo()
        {
            return Matrix3D.MappingTo(Pivot.X, Pivot.Y, Pivot.Z, Zero);
        }

        public object Clone()
        {
            return new CoordinateSystem(this);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(Zero, Pivot);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CoordinateSystem);
        }

        public bool Equals(CoordinateSystem other)
        {
            return AlmostEqual(other, Double.Epsilon);
        }

        /// <summary>
        /// Null gives false and the same instance gives true. Otherwise Zero and Pivot must both
        /// match within epsilon.
        /// </summary>
        public bool AlmostEqual(CoordinateSystem other, double epsilon)
        {
            if (other == null)
            {
                return false;
            }

            return ReferenceEquals(this, other) || (Zero.AlmostEqual(other.Zero, epsilon) && Pivot.AlmostEqual(other.Pivot, epsilon));
        }
        
        public void Transform(Matrix3D matrix)
        {
            Zero = matrix * Zero;
            // The pivot is changed in place, so anything else holding this pivot instance sees the
            // change.
            Pivot.Transform(matrix);
        }
        
        public Point3D Zero { get; set; }

        public IPivot Pivot { get; }
    }
}
