using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

#nullable enable

/// <summary>
/// A glass separator is a line inside a filling and separates the glass.
/// Will occur when the blocks from logiKal are read.
/// </summary>
public sealed class GlassSeparator : BlockElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GlassSeparator"/> class.
    /// </summary>
    /// <param name="startPoint">The start point.</param>
    /// <param name="endPoint">The end point.</param>
    /// <param name="color">The color.</param>
    public GlassSeparator(Vector2 startPoint, Vector2 endPoint, Color color)
    {
        StartPoint = startPoint;
        EndPoint = endPoint;
        Color = color;
    }

    /// <summary>
    /// Gets the start point.
    /// </summary>
    public Vector2 StartPoint { get; }

    /// <summary>
    /// Gets the end point.
    /// </summary>
    public Vector2 EndPoint { get; }

    /// <summary>
    /// Gets the color.
    /// </summary>
    public Color Color { get; }

    /// <inheritdoc />
    public override BlockElement CloneTransformed(Matrix3x2 transformationMatrix)
    {
        // Both endpoints are transformed with the same matrix. The colour is kept unchanged.
        var transformedStartPoint = Vector2.Transform(StartPoint, transformationMatrix);
        var transformedEndPoint = Vector2.Transform(EndPoint, transformationMatrix);
        return new GlassSeparator(transformedStartPoint, transformedEndPoint, Color);
    }

    /// <inheritdoc />
    public override bool TryGetExtremeValues(out Vector2 min, out Vector2 max)
    {
        // Min and max are taken per component, so the box is correct whatever the point order.
        min = Vector2.Min(StartPoint, EndPoint);
        max = Vector2.Max(StartPoint, EndPoint);
        return true;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{nameof(GlassSeparator)} {{P1({StartPoint}); P2({EndPoint})}}";
    }
}
