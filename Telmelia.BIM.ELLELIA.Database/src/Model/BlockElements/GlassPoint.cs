using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

#nullable enable

/// <summary>
/// Defines a glass point.
/// Will occur when the blocks from logiKal are read.
/// </summary>
public sealed class GlassPoint : BlockElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GlassPoint"/> class.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="glassPointNr">The glass point nr.</param>
    /// <param name="glassPointSide">The glass point side.</param>
    public GlassPoint(Vector2 point, int glassPointNr, int glassPointSide)
    {
        Point = point;
        GlassPointNr = glassPointNr;
        GlassPointSide = glassPointSide;
    }

    /// <summary>
    /// Gets the point.
    /// </summary>
    public Vector2 Point { get; }

    /// <summary>
    /// Gets the glass point number.
    /// </summary>
    public int GlassPointNr { get; }

    /// <summary>
    /// Gets the glass point side.
    /// </summary>
    public int GlassPointSide { get; }

    /// <inheritdoc />
    public override BlockElement CloneTransformed(Matrix3x2 transformationMatrix)
    {
        // Only the position is transformed. The number and side stay the same in the clone.
        return new GlassPoint(Vector2.Transform(Point, transformationMatrix), GlassPointNr, GlassPointSide);
    }

    /// <inheritdoc />
    public override bool TryGetExtremeValues(out Vector2 min, out Vector2 max)
    {
        // A single point is its own bounding box, so this always succeeds.
        min = Point;
        max = Point;
        return true;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{nameof(GlassPoint)} {{P1({Point}); Nr({GlassPointNr}); Side({GlassPointSide})}}";
    }
}
