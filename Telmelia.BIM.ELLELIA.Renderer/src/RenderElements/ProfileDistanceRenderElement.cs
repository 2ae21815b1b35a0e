/*
 * Fills one or more contours in a single colour with one polygon call and draws no outline. It can
 * be neither selected nor highlighted.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

public sealed class ProfileDistanceRenderElement : RenderElement
{
    public IReadOnlyList<IReadOnlyList<Vector2>> Contours { get; }

    public Color Color { get; }

    public ProfileDistanceRenderElement(DepthSpan depthSpan, IReadOnlyList<IReadOnlyList<Vector2>> contours, Color color)
        : base(depthSpan, false, false)
    {
        if (contours is null)
        {
            throw new ArgumentNullException(nameof(contours));
        }

        if(!contours.Any())
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(contours));
        }

        Contours = contours;
        Color = color;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        canvas.DrawColoredPolygon(Color, Contours.ToArray());
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        // The contours are flattened into one point list, so two triangles give six points for the
        // box.
        return Rectangle2.Create(Contours.SelectMany(contour => contour).ToList());
    }
}
