/*
 * Models a straight 3D segment as a single direction vector from its start, so the end is the
 * start plus Direction. The tangent is the same at every position. Transform maps the direction,
 * and equality compares only the direction within an epsilon.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Math;
using System;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    /// <summary>
    /// 3D
    /// </summary>
    public sealed class LineSegment : Segment
    {
        public LineSegment(Vector3D direction)
        {
            Direction = direction;
        }

        public LineSegment(LineSegment from) : base(from)
        {
            Direction = from.Direction;
        }

        public Vector3D Direction { get; private set; }

        public override void Transform(Matrix3D matrix)
        {
            base.Transform(matrix);
            Direction = matrix * Direction;
        }

        public override Point3D GetEndPoint(Point3D relativeTo)
        {
            return relativeTo + Direction;
        }

        public override object Clone()
        {
            return new LineSegment(this);
        }

        /// <summary>
        /// Returns Direction unnormalized, unlike ArcSegment, which returns a unit tangent.
        /// Positions are range-checked with a tolerance of 0.00001.
        /// </summary>
        public override Vector3D GetTangentAt(double position)
        {
            if (!IsBetween(position, 0.0, 1.0, 0.00001))
            {
                throw new ArgumentOutOfRangeException(nameof(position));
            }

            return Direction;
        }

        /// <summary>
        /// The line's far end is passed as Direction taken as a point, which is the segment's end
        /// only when startPoint is the origin.
        /// </summary>
        public override bool IsPointOnSegment(Point3D startPoint, Point3D point, out double position)
        {
            return GeometryUtils.IsPointOnLine(point, startPoint, Direction.ToPoint3D(), out position, 1e-07);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Segment);
        }

        /// <summary>
        /// Direction alone feeds the hash, matching what AlmostEqual compares.
        /// </summary>
        public override int GetHashCode()
        {
            return Direction.GetHashCode();
        }

        public override bool Equals(Segment other)
        {
            return AlmostEqual(other, Double.Epsilon);
        }

        /// <summary>
        /// A null or non-line segment gives false before the reference check.
        /// </summary>
        public override bool AlmostEqual(Segment other, double epsilon)
        {
            var castOther = other as LineSegment;
            if (castOther == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Direction.AlmostEqual(castOther.Direction, epsilon);
        }
    }
}
