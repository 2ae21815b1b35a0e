/*
 * Common shape of single outline segments such as lines and arcs: start, end and color, on top of
 * BlockElement.
 */
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements
{
    public abstract class PrimitiveElement : BlockElement
    {
        public abstract Vector2 StartPoint { get; }
        public abstract Vector2 EndPoint { get; }
        public abstract Color Color { get; }
    }
}
