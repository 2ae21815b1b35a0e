/*
 * Fills a single contour with a colour and outlines it with the default black stroke of width 1.
 * It is selectable and highlightable, yet Draw reads neither flag, so those states only change its
 * place in the draw order.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

public sealed class PolygonCutterRenderElement : RenderElement
{
    public IReadOnlyList<Vector2> Contour { get; }

    public Color Color { get; }

    public PolygonCutterRenderElement(DepthSpan depthSpan, IReadOnlyList<Vector2> points, Color color)
        : base(depthSpan, true, true)
    {
        if (points is null)
        {
            throw new ArgumentNullException(nameof(points));
        }

        // Rejecting an empty contour here means GenerateBoundingBox never gets an empty list.
        if(points.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(points));
        }

        Contour = points;
        Color = color;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        canvas.DrawColoredPolygon(Color, [Contour]);
        canvas.DrawLines(Contour, DefaultStrokeColor, DefaultStrokeWidth, true, null);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Contour);
    }
}
