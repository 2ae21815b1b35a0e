namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Numerics;

using Core.Math;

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

    /// <summary>
    /// The picture is drawn from the matrix translation upward and to the right, its cull rect
    /// scaled by the matrix, so that is the area it covers in drawing units.
    /// </summary>
    protected override Rectangle2 GenerateBoundingBox()
    {
        var origin = new Vector2(_skMatrix.TransX, _skMatrix.TransY);
        return new Rectangle2(origin, origin + new Vector2(Width * _skMatrix.ScaleX, Height * _skMatrix.ScaleY));
    }
}
