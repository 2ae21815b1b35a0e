/*
 * Abstract base for the pieces of a path, each carrying a Local orthonormal frame. Subclasses find
 * their end point from a given start point, so a segment holds no absolute position of its own.
 * The base Transform turns only the Local frame, and IsBetween gives subclasses a tolerant range
 * test.
 */
using System;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public abstract class Segment : ITransformable, ICloneable, IEquatable<Segment>, IEpsilonEquatable<Segment>
    {
        public PivotNormal Local { get; set; } = new PivotNormal();

        protected Segment()
        {
        }

        protected Segment(Segment segment)
            : this()
        {
            // The frame is cloned so the copy and the source do not share one PivotNormal.
            Local = (PivotNormal)segment.Local.Clone();
        }


        public abstract Point3D GetEndPoint(Point3D relativeTo);

        public abstract object Clone();
        public abstract Vector3D GetTangentAt(double position);
        public virtual void Transform(Matrix3D matrix)
        {
            Local.Transform(matrix);
        }
        public abstract bool IsPointOnSegment(Point3D startPoint, Point3D point, out double position);
        public abstract bool Equals(Segment other);

        public abstract bool AlmostEqual(Segment other, double epsilon);

        /// <summary>
        /// Border order does not matter: for value 5 with borders 10 and 0, min is 0 and max is 10,
        /// and 5 lies between them.
        /// </summary>
        protected static bool IsBetween(double value, double borderA, double borderB, double customEpsilon)
        {
            double min = Math.Min(borderA, borderB);
            double max = Math.Max(borderA, borderB);

            // The upper bound uses a fixed tolerance of 1e-15, not customEpsilon.
            bool result = value.CompareWith(min, customEpsilon) == 1 && value.CompareWith(max, 1e-15) == -1;
    
            // Values almost equal to either border also count, so the range is inclusive within
            // customEpsilon.
            if (!result)
                result = value.AlmostEqual(borderA, customEpsilon) || value.AlmostEqual(borderB, customEpsilon); 

            return result;
        }
    }
}
