/*
 * Draws a gray text label along a horizontal or vertical segment, together with a primitive shape,
 * either a straight line or an arc. CreateLine and CreateArc order the two input points, build the
 * primitive, and pass the text size and offset to the constructor. Draw and GenerateBoundingBox
 * both use the negated offset, so the drawn text and its box agree.
 */
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class WallMeasurementRenderElement : RenderElement
{
    public Vector2 Start { get; }
    public Vector2 End { get; }
    public string Text { get; }
    public float TextSize { get; }
    public float TextOffset { get; }
    public PrimitiveElement PrimitiveElement { get; }

    public WallMeasurementRenderElement(Vector2 start, Vector2 end, string text, float textSize, float textOffset, PrimitiveElement primitiveElement)
        : base(DepthSpan.Zero, false, false)
    {
        // AlmostEqual allows a tolerance. X or Y must match, otherwise this throws; a zero-length
        // segment passes.
        if (!start.X.AlmostEqual(end.X) && !start.Y.AlmostEqual(end.Y))
            throw new Exception("Measurement must be horizontal or vertical.");

        Start = start;
        End = end;
        Text = text ?? throw new ArgumentNullException(nameof(text));
        TextSize = textSize;
        TextOffset = textOffset;
        PrimitiveElement = primitiveElement ?? throw new ArgumentNullException(nameof(primitiveElement));
    }

    public override void Draw(IRenderCanvas canvas)
    {
        if (canvas == null)
            throw new ArgumentNullException(nameof(canvas));

        canvas.DrawTextOnPath(new List<Vector2>() { Start, End }, Color.Gray, TextSize, -TextOffset, Text);
        canvas.DrawBlockElement(PrimitiveElement, DefaultStrokeWidth, false);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        var points = new List<Vector2>();
        // The box covers the text area, plus the primitive's extremes when TryGetExtremeValues
        // reports them.
        points.AddRange(GenerateTextBoundingBox(Start, End, TextSize, -TextOffset));

        if (PrimitiveElement.TryGetExtremeValues(out var min, out var max))
        {
            points.Add(min);
            points.Add(max);
        }

        return Rectangle2.Create(points);
    }

    public static WallMeasurementRenderElement CreateLine(Vector2 pointA, Vector2 pointB, string labelText)
    {
        if (labelText == null)
            throw new ArgumentNullException(nameof(labelText));

        // Min and Max work per component. For example, (30,5) and (10,5) give start (10,5) and end
        // (30,5).
        var start = Vector2.Min(pointA, pointB);
        var end = Vector2.Max(pointA, pointB);
        var primitive = new PolygonLine(start, end, Color.Gray);

        return new WallMeasurementRenderElement(start, end, labelText, 10, 1, primitive);
    }

    public static WallMeasurementRenderElement CreateArc(Vector2 pointA, Vector2 pointB, string labelText, bool isClockWise)
    {
        if (labelText == null)
            throw new ArgumentNullException(nameof(labelText));

        var start = Vector2.Min(pointA, pointB);
        var end = Vector2.Max(pointA, pointB);
        // The perpendicular (-y,x) of the direction is scaled to half the segment length. For
        // example, start (0,0) and end (100,0) give offset (0,50), offset points (0,50) and
        // (100,50), and offsetLength 25.
        var distance = end - start;
        var angle = Vector2.Normalize(distance);
        var offset = Vector2.Normalize(new Vector2(-angle.Y, angle.X)) * (distance.Length() / 2);
        var offsetLength = offset.Length() / 2f;

        var offsetArrowStart = start + offset;
        var offsetArrowEnd = end + offset;
        var arrowPolylinePoints = new List<Vector2>() { start, end, offsetArrowStart, offsetArrowEnd };
        // The third argument is half the difference vector, which is (50,0) in the example above.
        var primitiveArc = new PolygonArc(start, end, (end - start) / 2, false, isClockWise, arrowPolylinePoints, Color.Gray);

        // The text offset grows with the arc's bulge: 26 in the example above.
        return new WallMeasurementRenderElement(start, end, labelText, 10f, offsetLength + 1, primitiveArc);
    }
}
