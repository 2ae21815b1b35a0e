/*
 * Draws one profile contour filled with either a texture or a plain colour, then outlines it. Draw
 * first works out the fill colour and stroke from the selection and highlight flags. It then
 * paints the texture, the colour fill and the outline in that order, so any tint lands over the
 * texture and the outline lands over both.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Database.Model;

using Rendering;

public sealed class ProfileRenderElement : RenderElement
{
    public IReadOnlyList<Vector2> Contour { get; }

    public Color Color { get; }
    public Texture? Texture { get; }
    public Vector2 TextureDirection { get; }

    public ProfileRenderElement(
        DepthSpan depthSpan,
        IReadOnlyList<Vector2> contour,
        Color color,
        Texture? texture,
        Vector2 textureDirection) : base(depthSpan, true, true)
    {
        if (contour is null)
        {
            throw new ArgumentNullException(nameof(contour));
        }

        if(contour.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(contour));
        }

        Contour = contour;
        Color = color;

        Texture = texture;
        TextureDirection = textureDirection;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        // With a texture the plain colour is dropped, so only the texture fills the contour unless
        // a state below adds a tint.
        Color? color = Texture is null ? Color : null;
        Color strokeColor = DefaultStrokeColor;
        float strokeWidth = DefaultStrokeWidth;

        if (Selected)
        {
            // When there is no base colour, the shift colour itself becomes a translucent fill
            // over the texture.
            color = color.HasValue ? ColorShifter.Shift(color.Value, SelectedShiftColor)! : SelectedShiftColor;
            strokeColor = SelectedStrokeColor;
            strokeWidth = SelectedStrokeWidth;
        }

        // Highlighting is applied after selection, so when both hold, its stroke wins. The fill is
        // then shifted twice, first by the selected colour and then by the highlighted one.
        if (Highlighted)
        {
            color = color.HasValue ? ColorShifter.Shift(color.Value, HighlightedShiftColor)! : HighlightedShiftColor;
            strokeColor = HighlightedStrokeColor;
            strokeWidth = HighlightedStrokeWidth;
        }

        if (Texture is not null)
        {
            canvas.DrawTexturedPolygon(Texture, TextureDirection, [Contour]);
        }

        if (color is not null)
        {
            canvas.DrawColoredPolygon(color.Value, [Contour]);
        }

        canvas.DrawLines(Contour, strokeColor, strokeWidth, true, null);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Contour);
    }
}
