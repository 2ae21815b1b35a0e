/*
 * Represents a straight segment of a block outline as two endpoints and a color, set once in the
 * constructor. Transforming maps both endpoints through the matrix into a new line.
 */
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements
{
    public sealed class PolygonLine : PrimitiveElement
    {
        public override Vector2 StartPoint { get; }

        public override Vector2 EndPoint { get; }

        public override Color Color { get; }

        public PolygonLine(Vector2 startPoint, Vector2 endPoint, Color color)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            Color = color;
        }

        public override BlockElement CloneTransformed(Matrix3x2 transformationMatrix)
        {
            Vector2 startPoint = Vector2.Transform(StartPoint, transformationMatrix);
            Vector2 endPoint = Vector2.Transform(EndPoint, transformationMatrix);

            return new PolygonLine(startPoint, endPoint, Color);
        }

        /// <summary>
        /// The box spans the endpoints componentwise: (2,5) to (4,1) gives min (2,1) and max (4,5).
        /// It always succeeds, even for an axis-parallel or zero-length line, unlike a degenerate
        /// PolygonArc.
        /// </summary>
        public override bool TryGetExtremeValues(out Vector2 min, out Vector2 max)
        {
            min = Vector2.Min(StartPoint, EndPoint);
            max = Vector2.Max(StartPoint, EndPoint);

            return true;
        }

        public override string ToString()
        {
            return $"{nameof(PolygonLine)} {{P1({StartPoint}); P2({EndPoint}); Color({Color});}}";
        }
    }
}
