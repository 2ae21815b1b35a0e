/*
 * Render element for a wall outline. The contour points are drawn as one connected line run with
 * the default stroke color and width. The bounding box is the rectangle enclosing those points.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class WallRenderElement : RenderElement
{
    public IReadOnlyList<Vector2> Contour { get; }

    public WallRenderElement(IReadOnlyList<Vector2> contour)
        : base(DepthSpan.Zero, false, false)
    {
        // The list is kept as given, and its order decides the order in which the segments are
        // drawn.
        Contour = contour ?? throw new ArgumentNullException(nameof(contour));
    }

    public override void Draw(IRenderCanvas canvas)
    {
        if (canvas == null)
            throw new ArgumentNullException(nameof(canvas));

        canvas.DrawLines(Contour, DefaultStrokeColor, DefaultStrokeWidth, true);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Contour);
    }
}
