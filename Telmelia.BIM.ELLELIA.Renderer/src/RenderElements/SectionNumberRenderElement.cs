/*
 * Draws a section outline as a white-filled polygon with the default black stroke and writes the
 * section number along the bottom of its extent. The text path is worked out again from the
 * contour on each Draw, with a fixed text size and offset.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

public sealed class SectionNumberRenderElement : RenderElement
{
    private const float TextSize = 90;
    private const float TextOffset = -20;
    
    public IReadOnlyList<Vector2> Contour { get; }
    public string SectionNumber { get; }

    public SectionNumberRenderElement(DepthSpan depthSpan, IReadOnlyList<Vector2> sectionPoints, string sectionNumber) : base(depthSpan, true, true)
    {
        if (sectionPoints is null)
        {
            throw new ArgumentNullException(nameof(sectionPoints));
        }

        if(!sectionPoints.Any())
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(sectionPoints));
        }

        Contour = sectionPoints;
        SectionNumber = sectionNumber ?? throw new ArgumentNullException(nameof(sectionNumber));
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        // Draw ignores the selected and highlighted flags; they only affect the draw order.
        canvas.DrawColoredPolygon(Color.White, [Contour]);
        canvas.DrawLines(Contour, DefaultStrokeColor, DefaultStrokeWidth, true, null);

        canvas.DrawTextOnPath(CreateNumberCoordinate(), Color.Black, TextSize, TextOffset, SectionNumber);
    }

    /// <summary>
    /// The path runs along the lowest Y from the smallest to the largest X, so the text spans the
    /// contour's full width; contour (0,0), (100,0), (50,80) gives (0,0) to (100,0). The
    /// constructor's empty check keeps Min and Max from throwing.
    /// </summary>
    private IReadOnlyList<Vector2> CreateNumberCoordinate()
    {
        float minX = Contour.Min(point => point.X);
        float maxX = Contour.Max(point => point.X);
        float minY = Contour.Min(point => point.Y);

        return [new Vector2(minX, minY), new Vector2(maxX, minY)];
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Contour);
    }
}
