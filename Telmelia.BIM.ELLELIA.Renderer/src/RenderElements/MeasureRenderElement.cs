/*
 * Draws a dimension line between two positions, with its text along the line and an arrow element
 * at each end. The constructor only stores and null-checks the parts. Draw paints the line and
 * text first and then both arrows, each arrow taking its own colour and stroke width from its
 * ArrowElement. The element can be highlighted but not selected, and highlighting shifts the
 * colour of line, text and arrows alike.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Models;
using Rendering;

public sealed class MeasureRenderElement : RenderElement
{
    public Vector2 StartPosition { get; }
    public ArrowElement StartArrow { get; }

    public Vector2 EndPosition { get; }
    public ArrowElement EndArrow { get; }

    public string DimensioningText { get; }
    public float TextSize { get; }
    public float TextOffset { get; }

    public float StrokeWidth { get; }
    public Color Color { get; }

    public MeasureRenderElement(DepthSpan depthSpan,
        Vector2 startPosition,
        ArrowElement startArrow,
        Vector2 endPosition,
        ArrowElement endArrow,
        string dimensioningText,
        float textSize,
        float textOffset,
        float strokeWidth,
        Color color) : base(depthSpan, false, true)
    {
        StartPosition = startPosition;
        StartArrow = startArrow ?? throw new ArgumentNullException(nameof(startArrow));

        EndPosition = endPosition;
        EndArrow = endArrow ?? throw new ArgumentNullException(nameof(endArrow));

        DimensioningText = dimensioningText ?? throw new ArgumentNullException(nameof(dimensioningText));
        TextSize = textSize;
        TextOffset = textOffset;

        StrokeWidth = strokeWidth;
        Color = color;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        DrawLine(canvas);
        DrawArrow(canvas, StartArrow);
        DrawArrow(canvas, EndArrow);
    }

    private void DrawLine(IRenderCanvas canvas)
    {
        Color color = Highlighted ? ColorShifter.Shift(Color, HighlightedShiftColor)! : Color;

        Vector2[] points = [StartPosition, EndPosition];

        canvas.DrawLines(points, color, StrokeWidth, false, null);
        canvas.DrawTextOnPath(points, color, TextSize, TextOffset, DimensioningText);
    }

    private void DrawArrow(IRenderCanvas canvas, ArrowElement arrow)
    {
        Color color = Highlighted ? ColorShifter.Shift(arrow.Color, HighlightedShiftColor)! : arrow.Color;

        // The arrow head is filled first and then outlined in the same colour, and its shaft is
        // drawn after that as an open line.
        canvas.DrawColoredPolygon(color, [arrow.ArrowPoly]);
        canvas.DrawLines(arrow.ArrowPoly, color, arrow.StrokeWidth, true, null);
        canvas.DrawLines(arrow.ArrowLine, color, arrow.StrokeWidth, false, null);
    }

    /// <summary>
    /// The box has to cover the text as well as the geometry, so the four corners from
    /// GenerateTextBoundingBox are added to the endpoints and to the points of both arrows.
    /// </summary>
    protected override Rectangle2 GenerateBoundingBox()
    {
        List<Vector2> points =
        [
            StartPosition,
            EndPosition
        ];

        points.AddRange(StartArrow.ArrowPoly);
        points.AddRange(StartArrow.ArrowLine);
        points.AddRange(EndArrow.ArrowPoly);
        points.AddRange(EndArrow.ArrowLine);
        points.AddRange(GenerateTextBoundingBox(StartPosition, EndPosition, TextSize, TextOffset));

        return Rectangle2.Create(points);
    }
}
