/*
 * Models a circular arc segment of a block outline by its start, end and center, a large-arc flag,
 * a direction flag and the four axis-extreme points of its full circle. Transforming clones every
 * point and flips the direction under a mirroring matrix. Bounding boxes come from six candidates:
 * the two endpoints and the four extremes. For the arc's own box they are filtered by an angle
 * test; for the full-circle box they are not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements
{
    public sealed class PolygonArc : PrimitiveElement
    {
        #region Properties
        public override Vector2 StartPoint { get; }

        public override Vector2 EndPoint { get; }

        public override Color Color { get; }

        public Vector2 CenterPoint { get; }

        /// <summary>
        /// Holds the full circle's points at its axis extremes; only the count of four is checked,
        /// not the positions.
        /// </summary>
        public IReadOnlyList<Vector2> ExtremePointsOfFullCircle { get; }

        public bool IsLargeArc { get; }

        public bool IsClockWise { get; }
        #endregion

        public PolygonArc(Vector2 startPoint, Vector2 endPoint, Vector2 centerPoint, bool isLargeArc, bool isClockWise, IReadOnlyList<Vector2> extremePointsOfFullCircle, Color color)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            CenterPoint = centerPoint;
            ExtremePointsOfFullCircle = extremePointsOfFullCircle ?? throw new ArgumentNullException(nameof(extremePointsOfFullCircle));
            if (extremePointsOfFullCircle.Count != 4)
            {
                throw new ArgumentException("There has to be 4 extreme-values", nameof(extremePointsOfFullCircle));
            }
            IsLargeArc = isLargeArc;
            IsClockWise = isClockWise;
            Color = color;
        }

        public override BlockElement CloneTransformed(Matrix3x2 transformationMatrix)
        {
            Vector2 transformedStartPoint = Vector2.Transform(StartPoint, transformationMatrix);
            Vector2 transformedEndPoint = Vector2.Transform(EndPoint, transformationMatrix);
            Vector2 transformedCenterPoint = Vector2.Transform(CenterPoint, transformationMatrix);
            List<Vector2> extremePointsList = ExtremePointsOfFullCircle.Select(extremePoint => Vector2.Transform(extremePoint, transformationMatrix)).ToList();
            // A negative determinant means a reflection, which reverses the sweep direction.
            // Mirroring in X, scale (-1, 1), has determinant -1 and turns clockwise into
            // counter-clockwise, while rotations and translations keep the direction. IsLargeArc
            // is kept because a reflection does not change how much of the circle is covered.
            bool IsOrientationChanged = transformationMatrix.GetDeterminant() < 0;
            bool clockWise = IsClockWise ^ IsOrientationChanged;
            return new PolygonArc(transformedStartPoint, transformedEndPoint, transformedCenterPoint, IsLargeArc, clockWise, extremePointsList, Color);
        }

        public override bool TryGetExtremeValues(out Vector2 min, out Vector2 max)
        {
            // Filters the candidates with IsPointOnArc, so circle extremes outside the swept range
            // don't widen the box.
            return TryGetBoundings(true, out min, out max);
        }

        public bool TryGetBoundingOval(out Vector2 min, out Vector2 max)
        {
            // Uses all six candidates unfiltered, giving the box of the whole circle.
            return TryGetBoundings(false, out min, out max);
        }

        private bool TryGetBoundings(bool onlyPointsOnArc, out Vector2 min, out Vector2 max)
        {
            List<Vector2> allExtremePoints = new List<Vector2> {StartPoint, EndPoint};
            allExtremePoints.AddRange(ExtremePointsOfFullCircle);

            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 extremePoint in allExtremePoints)
            {
                if (onlyPointsOnArc && !IsPointOnArc(extremePoint))
                {
                    continue;
                }
                min = Vector2.Min(min, extremePoint);
                max = Vector2.Max(max, extremePoint);
            }

            float diffX = max.X - min.X;
            float diffY = max.Y - min.Y;

            // Returns false when the box has zero width or height within 1e-7, so an arc collapsed
            // to a point or an axis-parallel line reports no extremes and the block-level merge
            // skips it.
            return !diffX.AlmostEqual(0f, 1e-07f) && !diffY.AlmostEqual(0f, 1e-07f);
        }

        private bool IsPointOnArc(Vector2 point)
        {
            // Works in angles around the center: Atan2 yields values in (-pi, pi], and the range
            // tests below compare the point's angle with the start and end angles.
            Vector2 ptStart = StartPoint - CenterPoint;
            Vector2 ptEnd = EndPoint - CenterPoint;
            Vector2 ptPoint = point - CenterPoint;

            //y Richtung umkehren
            ptStart.Y = -ptStart.Y;
            ptEnd.Y = -ptEnd.Y;
            ptPoint.Y = -ptPoint.Y;


            // For a large arc the same tests run with start and end swapped and the point mirrored
            // through the center.
            if (IsLargeArc)
            {
                Vector2 help = ptEnd;
                ptEnd = ptStart;
                ptStart = help;
                ptPoint = Vector2.Negate(ptPoint);
            }


            double startAngle = Math.Atan2(ptStart.Y, ptStart.X);
            double endAngle = Math.Atan2(ptEnd.Y, ptEnd.X);
            double pointAngle = Math.Atan2(ptPoint.Y, ptPoint.X);

            if (IsClockWise)
            {
                // For startAngle > endAngle the clockwise range runs down from startAngle to endAngle without crossing pi;
                // otherwise it wraps and either side counts.
                if (startAngle > endAngle)
                {
                    return startAngle >= pointAngle && pointAngle >= endAngle;
                }
                return startAngle >= pointAngle || pointAngle >= endAngle;
            }

            // Counter-clockwise: if startAngle > endAngle the range wraps across pi, otherwise it is the plain
            // interval from startAngle to endAngle.
            if (startAngle > endAngle)
            {
                return startAngle <= pointAngle || pointAngle <= endAngle;
            }
            return pointAngle >= startAngle && pointAngle <= endAngle;
        }

        public override string ToString()
        {
            return $"{nameof(PolygonArc)} {{P1({StartPoint}); P2({EndPoint}); CenterPoint({CenterPoint}); IsClockwise({IsClockWise}); IsLargeArc({IsLargeArc}); Color({Color});}}";
        }
    }
}
