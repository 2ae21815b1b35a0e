/*
 * Wraps a block element as a drawable item. Draw passes the block, stroke width and debug flag
 * straight to the canvas. The bounding box comes from the block's own extreme values.
 */
using System;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class BlockRenderElement : RenderElement
{
    public BlockElement BlockElement { get; }

    public float StrokeWidth { get; }

    public bool DrawDebugElements { get; }

    public BlockRenderElement(BlockElement blockElement, DepthSpan depthSpan, float strokeWidth, bool drawDebugElements) : base(depthSpan, false, true)
    {
        BlockElement = blockElement ?? throw new ArgumentNullException(nameof(blockElement));
        StrokeWidth = strokeWidth;
        DrawDebugElements = drawDebugElements;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        if (canvas == null) throw new ArgumentNullException(nameof(canvas));

        canvas.DrawBlockElement(BlockElement, StrokeWidth, DrawDebugElements);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        // When the block reports no extreme values, the box falls back to Rectangle2.Empty instead
        // of a rectangle built from unset corners.
        if (BlockElement.TryGetExtremeValues(out var minimalValues, out var maximalValues))
        {
            return new Rectangle2(minimalValues, maximalValues);
        }
        return Rectangle2.Empty;
    }
}
