/*
 * Immutable 2D line segment that stores a start point and an end point as given.
 */
using System.Numerics;
namespace Telmelia.BIM.ELLELIA.Exchange.PolygonTools;

public sealed class PolygonLine
{
    public PolygonLine(Vector2 start, Vector2 end)
    {
        Start = start;
        End = end;
    }

    public Vector2 Start { get; }
    public Vector2 End { get; }
}
