/*
 * An immutable start and end point pair for one line segment, with value equality and readable
 * text output.
 */
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils
{
    /// <param name="StartPoint">Start Punkt</param>
    /// <param name="EndPoint">End Punkt</param>
    public readonly record struct OpeningSymbolLine(Vector2 StartPoint, Vector2 EndPoint)
    {
        public override string ToString() => $"StartPoint:{StartPoint} | EndPoint:{EndPoint}";
    }
}
