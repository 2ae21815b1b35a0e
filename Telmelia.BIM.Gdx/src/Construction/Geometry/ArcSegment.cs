/*
 * Models a 3D circular arc as vectors measured from its start point: ToEnd, ToPointOnArc and
 * ToCircumcenter, plus a normalized rotation axis and a signed rotation angle. One constructor
 * starts from the center vector, axis and angle. The other starts from the end and one point on
 * the arc, and derives the center, axis and angle from them. Positions along the arc are fractions
 * of the angle span, where 0 is the start and 1 is the end. Transform updates the stored vectors
 * and leaves the angle as it is. Equality compares only the angle, center vector and axis.
 */
using System.Collections.Generic;
using System.Linq;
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
    public sealed class ArcSegment : Segment
    {
        /// <summary>
        /// Rotates the negated center vector by half the angle to get the mid-arc vector, then
        /// rotates that result by the same half again to reach the end. Adding the center vector
        /// back (subtracting its negation) gives the stored vectors.
        /// </summary>
        public ArcSegment(Vector3D toCenterPoint, Vector3D rotationAxis, double rotationAngle)
        {
            var startPoint = new Point3D(toCenterPoint.X, toCenterPoint.Y, toCenterPoint.Z);
            Vector3D toEndPoint = toCenterPoint.Negated;
            Matrix3D rotationMatrix = Matrix3D.RotationMatrixAtPoint(rotationAngle * 0.5, rotationAxis, startPoint);
            Vector3D toPointOnArc = rotationMatrix * toEndPoint;
            Vector3D toEnd = rotationMatrix * toPointOnArc;

            ToPointOnArc = toPointOnArc - toEndPoint;
            ToEnd = toEnd - toEndPoint;
            ToCircumcenter = toCenterPoint;
            RotationAxis = rotationAxis;
            RotationAngle = rotationAngle;
        }

        /// <summary>
        /// The start is the origin, so the circumcenter is found from the origin, the end and the
        /// point on the arc.
        /// </summary>
        public ArcSegment(Vector3D toEnd, Vector3D toPointOnArc)
        {
            ToEnd = toEnd;
            ToPointOnArc = toPointOnArc;
            ToCircumcenter = CalculateToCircumcenter(toEnd, toPointOnArc);
            RotationAxis = GetRotationAxis(toPointOnArc, toEnd);
            // This must run after the two assignments above, because it reads the ToCircumcenter
            // and RotationAxis properties that they set.
            RotationAngle = GetRotationAngle(ToCircumcenter, toEnd, RotationAxis);
        }

        public ArcSegment(ArcSegment from) : base(from)
        {
            ToEnd = from.ToEnd;
            ToPointOnArc = from.ToPointOnArc;
            ToCircumcenter = from.ToCircumcenter;
            RotationAxis = from.RotationAxis;
            RotationAngle = from.RotationAngle;
        }

        /// <summary>
        /// A zero angle counts as clockwise.
        /// </summary>
        public bool IsCounterClockwise => RotationAngle > 0;

        public Vector3D ToEnd { get; private set; }

        public Vector3D ToPointOnArc { get; private set; }

        public Vector3D ToCircumcenter { get; private set; }

        /// <summary>
        /// Only the constructors set this. Transform and MoveByTranslationMatrix leave it
        /// unchanged.
        /// </summary>
        public double RotationAngle { get; }

        public Vector3D RotationAxis { get; private set; }

        /// <summary>
        /// The start lies on the circle, so the length of the start-to-center vector is the radius.
        /// </summary>
        public double Radius => ToCircumcenter.Length;

        /// <summary>
        /// For each unit axis and its opposite, the angles from the start radius and from the end
        /// radius are measured in the arc's turning sense. If the start angle is not larger than
        /// the end angle, the axis direction is counted as reached, at position angleStart /
        /// |RotationAngle|. For example, with a span of π/2 and angleStart = π/4, the position is
        /// 0.5. Positions above 1 and near-duplicates are skipped. The flags then add or strip 0
        /// and 1.
        /// </summary>
        public IReadOnlyList<double> GetExtremePointPositions(Point3D startPoint, bool includeStart = false,
            bool includeEnd = false)
        {
            var toStartPoint = startPoint - ToCircumcenter.ToPoint3D();
            var toEndPoint = ToEnd.ToPoint3D() - ToCircumcenter.ToPoint3D();
            var arcAbsAngle = Math.Abs(RotationAngle);
            var resultList = new List<double>();
            var rotatesCounterClockwise = IsCounterClockwise;
            foreach (Vector3D axis in GetAxes())
            {
                var angleStart = GeometryUtils.GetAngleBetweenVectors(toStartPoint, axis, rotatesCounterClockwise);
                var angleEnd = GeometryUtils.GetAngleBetweenVectors(toEndPoint, axis, rotatesCounterClockwise);

                if (angleStart <= angleEnd)
                {
                    var position = angleStart / arcAbsAngle;
                    if (position <= 1 && resultList.All(pos => !pos.AlmostEqual(position)))
                    {
                        resultList.Add(position);
                    }
                }

                // Adding π tests the opposite direction of the same axis.
                var angleStart2 = GeometryUtils.WrapTo2Pi(angleStart + Math.PI);
                var angleEnd2 = GeometryUtils.WrapTo2Pi(angleEnd + Math.PI);
                if (angleStart2 <= angleEnd2)
                {
                    var position = angleStart2 / arcAbsAngle;
                    if (position <= 1 && resultList.All(pos => !pos.AlmostEqual(position)))
                    {
                        resultList.Add(position);
                    }
                }
            }

            // Unless includeStart is set, a start position that an axis produced is removed.
            if (includeStart)
            {
                if (resultList.All(point => !point.AlmostEqual(0.0)))
                {
                    resultList.Add(0.0);
                }
            }
            else
            {
                resultList.RemoveAll(point => point.AlmostEqual(0.0));
            }

            if (includeEnd)
            {
                if (resultList.All(point => !point.AlmostEqual(1.0)))
                {
                    resultList.Add(1.0);
                }
            }
            else
            {
                resultList.RemoveAll(point => point.AlmostEqual(1.0));
            }

            return resultList;
        }

        /// <summary>
        /// Rotates the origin (the start) about an axis through the circumcenter by position ×
        /// angle. For example, position 0.5 on a π arc turns it by π/2. The tolerance 0.001 lets
        /// positions slightly outside [0, 1] through.
        /// </summary>
        public Vector3D ToPointAt(double position)
        {
            if (!IsBetween(position, 0.0, 1.0, 0.001))
            {
                throw new ArgumentOutOfRangeException(nameof(position));
            }

            var toOrigin = Point3D.ZeroPoint3D;
            var mat = Matrix3D.RotationMatrixAtPoint(position * RotationAngle, RotationAxis,
                ToCircumcenter.ToPoint3D());
            var point = mat * toOrigin;

            return point.AsPositionVector();
        }

        /// <summary>
        /// Crossing the point-to-center vector with the axis gives a direction perpendicular to the
        /// radius in the arc's plane. The result is normalized.
        /// </summary>
        public override Vector3D GetTangentAt(double position)
        {
            // for arcs this is the position of the resulting shape. for the very end of the arc, the position is 1.0
            // but there is still a tangent.
            if (!IsBetween(position, 0.0, 1.0, 0.00001))
            {
                throw new ArgumentOutOfRangeException(nameof(position));
            }

            Vector3D pointAt = ToPointAt(position);
            Vector3D tangent = ToCircumcenter - pointAt;
            tangent = tangent.GetCrossProduct(RotationAxis);
            return tangent.Normalized;
        }

        /// <summary>
        /// Makes the same updates as Transform.
        /// </summary>
        public void MoveByTranslationMatrix(Matrix3D translationMatrix)
        {
            base.Transform(translationMatrix);
            ToEnd = translationMatrix * ToEnd;
            ToPointOnArc = translationMatrix * ToPointOnArc;
            ToCircumcenter = translationMatrix * ToCircumcenter;
            RotationAxis = translationMatrix * RotationAxis;
        }

        /// <summary>
        /// Every stored vector and the base data go through the matrix. RotationAngle is not
        /// recomputed.
        /// </summary>
        public override void Transform(Matrix3D matrix)
        {
            base.Transform(matrix);
            ToEnd = matrix * ToEnd;
            ToPointOnArc = matrix * ToPointOnArc;
            ToCircumcenter = matrix * ToCircumcenter;
            RotationAxis = matrix * RotationAxis;
        }

        /// <summary>
        /// ToEnd is relative to the start, so the end point is relativeTo plus ToEnd.
        /// </summary>
        public override Point3D GetEndPoint(Point3D relativeTo)
        {
            return relativeTo + ToEnd;
        }

        public override object Clone()
        {
            return new ArcSegment(this);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Segment);
        }

        /// <summary>
        /// Uses the same three values that AlmostEqual compares.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(RotationAngle, ToCircumcenter, RotationAxis);
        }

        /// <summary>
        /// Double.Epsilon as the tolerance makes this a near-exact comparison.
        /// </summary>
        public override bool Equals(Segment other)
        {
            return AlmostEqual(other, Double.Epsilon);
        }

        /// <summary>
        /// A null or non-arc segment gives false before the reference check. ToEnd and ToPointOnArc
        /// are not compared.
        /// </summary>
        public override bool AlmostEqual(Segment other, double epsilon)
        {
            var castOther = other as ArcSegment;
            if (castOther == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (RotationAngle.AlmostEqual(castOther.RotationAngle, epsilon))
            {
                if (ToCircumcenter.AlmostEqual(castOther.ToCircumcenter, epsilon))
                {
                    if (RotationAxis.AlmostEqual(castOther.RotationAxis, epsilon))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact start or end hits (within 1e-07) return position 0 or 1 before any circle test is
        /// made.
        /// </summary>
        public override bool IsPointOnSegment(Point3D startPoint, Point3D point, out double position)
        {
            // check if provided point is equal to start or end point
            if (point.AlmostEqual(startPoint, 1e-07))
            {
                position = 0.0;
                return true;
            }

            // ToEnd taken as a point is the end position only when the start is the origin.
            if (point.AlmostEqual(ToEnd.ToPoint3D(), 1e-07))
            {
                position = 1.0;
                return true;
            }

            // if not, now check if the point is on the circle. first calculate the distance from the circumcenter to the point.
            // then calculate the distance from the circumcenter to the start point. distances are the same if and only if
            // the point is on the circle. otherwise it is definitely _not_ on the arc.
            var distance = ToCircumcenter.ToPoint3D().GetDistanceTo(point);
            // This subtracts the start point's distance from the origin from the radius. With the
            // start at the origin, as IntersectionCalculator passes it, the value is the radius.
            var circleDistance = ToCircumcenter.Length - startPoint.GetDistanceTo(Point3D.ZeroPoint3D);
            if (!distance.AlmostEqual(circleDistance, 1e-07))
            {
                position = 0.0;
                return false;
            }

            // if the distances agree, the point is on the circle, but may be on the wrong arc.
            return IsPointInsideAngleSpan(startPoint, point, out position);
        }

        /// <summary>
        /// An angle equal to or larger than the span returns false. This means the end itself is
        /// accepted only by the end check in IsPointOnSegment. For example, with a span of π/2 and
        /// an angle of π/8, the position is 0.25.
        /// </summary>
        public bool IsPointInsideAngleSpan(Point3D startPoint, Point3D point, out double position)
        {
            position = 0;
            var toStartPoint = startPoint - ToCircumcenter.ToPoint3D();
            var toPoint = point - ToCircumcenter.ToPoint3D();
            var arcAbsAngle = Math.Abs(RotationAngle);
            var angleBetweenStartAndPoint = GeometryUtils.GetAngleBetweenVectors(toStartPoint, toPoint, IsCounterClockwise);
            if (angleBetweenStartAndPoint >= arcAbsAngle)
            {
                return false;
            }

            position = angleBetweenStartAndPoint / arcAbsAngle;
            return true;
        }

        private Vector3D CalculateToCircumcenter(Vector3D toEnd, Vector3D toPointOnArc)
        {
            return GeometryUtils.GetCircumcenter(Point3D.ZeroPoint3D, new Point3D(toEnd.X, toEnd.Y, toEnd.Z),
                new Point3D(toPointOnArc.X, toPointOnArc.Y, toPointOnArc.Z)).AsPositionVector();
        }

        /// <summary>
        /// Measures the angle about the axis from the center-to-start direction to the
        /// center-to-end direction.
        /// </summary>
        private double GetRotationAngle(Vector3D toCenterPoint, Vector3D toEnd, Vector3D rotationAxis)
        {
            var toStart = toCenterPoint.Negated;
            var toEndPoint = toEnd - toCenterPoint;
            return GeometryUtils.GetAngleBetweenVectors(toStart, toEndPoint, rotationAxis);
        }

        /// <summary>
        /// The order of the cross product (pointOnArc × end) sets the axis direction, and with it
        /// the sign of the angle.
        /// </summary>
        private Vector3D GetRotationAxis(Vector3D toPointOnArc, Vector3D toEndPoint)
        {
            return toPointOnArc.GetCrossProduct(toEndPoint).Normalized;
        }
        
        /// <summary>
        /// These are the three unit axes used by GetExtremePointPositions.
        /// </summary>
        private static IEnumerable<Vector3D> GetAxes()
        {
            yield return new Vector3D(1, 0, 0);
            yield return new Vector3D(0, 1, 0);
            yield return new Vector3D(0, 0, 1);
        }
    }
}
