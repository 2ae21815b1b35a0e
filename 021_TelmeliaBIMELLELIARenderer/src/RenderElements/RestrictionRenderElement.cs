namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using SkiaSharp;

using Rendering;

public sealed partial class RestrictionRenderElement : RenderElement
{
    private readonly SKMatrix _skMatrix;
    private readonly SKPicture _skPicture;

    /// <summary>
    /// Pre-recorded picture placed through a matrix. It is neither selectable nor highlightable.
    /// </summary>
    public RestrictionRenderElement(DepthSpan depthSpan, SKPicture bitmap, SKMatrix matrix) : base(depthSpan, false, false)
    {
        _skPicture = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
        _skMatrix = matrix;

        // Size is taken from the picture's cull rect before the matrix is applied.
        Width = bitmap.CullRect.Width;
        Height = bitmap.CullRect.Height;
    }

    public float Width { get; }
    public float Height { get; }

    public override void Draw(IRenderCanvas canvas)
    {
        canvas.DrawSkPicture(_skPicture, _skMatrix);
    }
}
