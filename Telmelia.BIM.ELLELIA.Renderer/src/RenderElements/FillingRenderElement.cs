/*
 * Draws a filled polygon with an outline around the same contour and takes its bounding box from
 * the contour points. A null or empty contour is rejected in the constructor. Before drawing, the
 * fill is color-shifted and the stroke color and width are swapped for the selected and
 * highlighted states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class FillingRenderElement : RenderElement
{
    public IReadOnlyList<Vector2> Contour { get; }

    public Color Color { get; }

    public FillingRenderElement(DepthSpan depthSpan, IReadOnlyList<Vector2> contour, Color color) : base(depthSpan, true, true)
    {
        if (contour == null) throw new ArgumentNullException(nameof(contour));
        if (contour.Count == 0) throw new ArgumentException("Value cannot be an empty collection.", nameof(contour));

        Contour = contour;
        Color = color;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        if (canvas == null) throw new ArgumentNullException(nameof(canvas));

        var color = Color;
        var lineColor = DefaultStrokeColor;
        var lineWidth = DefaultStrokeWidth;

        // Highlighting is checked after selection. A filling that is both selected and highlighted
        // therefore gets both fill shifts stacked, while the highlighted stroke color and width
        // replace the selected ones.
        if (Selected)
        {
            color = ColorShifter.Shift(color, SelectedShiftColor);
            lineColor = SelectedStrokeColor;
            lineWidth = SelectedStrokeWidth;
        }

        if (Highlighted)
        {
            color = ColorShifter.Shift(color, HighlightedShiftColor);
            lineColor = HighlightedStrokeColor;
            lineWidth = HighlightedStrokeWidth;
        }

        // The contour is wrapped in a one-element collection as the polygon's only ring, and then
        // the same points are drawn again as the outline.
        canvas.DrawColoredPolygon(color, [Contour]);
        canvas.DrawLines(Contour, lineColor, lineWidth, true);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Contour);
    }
}
