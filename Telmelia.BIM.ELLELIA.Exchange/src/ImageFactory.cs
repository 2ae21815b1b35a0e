/*
 * Renders a list of render elements into a bitmap on a Skia surface, either at a fixed scale with
 * a border or fitted into a given pixel size. Both methods compute the elements' combined bounding
 * box and build a coordinate system from it. They let every element draw itself on one canvas and
 * export the bitmap. Only then do they dispose the shaders the canvas gathered in the shared
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.Exchange;

public static class ImageFactory
{
    /// <summary>
    /// Surface size is the truncated bounding box plus the border on both sides, times scale: a
    /// 10.7 by 4.2 box with border 5 and scale 2 gives (10 + 10) * 2 = 40 by (4 + 10) * 2 = 28
    /// pixels.
    /// </summary>
    public static Bitmap ExportAsBitmapByScale(
        IReadOnlyList<RenderElement> elements,
        int borderOffset,
        int scale)
    {
        if (elements == null)
        {
            throw new ArgumentNullException(nameof(elements));
        }

        var boundingBox = RenderElementBoundingBoxCalculator.Complete(elements);

        using (var surface = SkiaSharp.SKSurface.Create(
                   new SkiaSharp.SKImageInfo(scale * (((int) boundingBox.Width) + borderOffset * 2), scale * (((int) boundingBox.Height) + borderOffset * 2))))
        {
            // The origin offsets shift the bounding box into the surface, inside the border, and are
            // given in pixels, so they are multiplied by scale as well.
            var coordinateSystem = new RenderCoordinateSystem(
                scale,
                (boundingBox.Width - boundingBox.P1.X + borderOffset) * scale,
                (boundingBox.Height + boundingBox.P0.Y + borderOffset) * scale);


            var shaderStorage = new Dictionary<Guid, SkiaSharp.SKShader>();
            var renderCanvas = new SkiaRenderCanvas(surface, coordinateSystem, shaderStorage);

            foreach (var element in elements)
            {
                element.Draw(renderCanvas);
            }

            var image = renderCanvas.ExportAsBitmap();

            // Shaders are disposed only after the bitmap is exported, since the canvas may use
            // them up to that point.
            shaderStorage.Values.DisposeAll();
            shaderStorage.Clear();

            return image;
        }
    }

    public static Bitmap ExportAsBitmap(
        IReadOnlyList<RenderElement> elements,
        int expectedWidth,
        int expectedHeight)
    {
        if (elements == null)
        {
            throw new ArgumentNullException(nameof(elements));
        }

        var boundingBox = RenderElementBoundingBoxCalculator.Complete(elements);

        // The smaller ratio makes the whole box fit both ways: a 200 by 100 box in 800 by 600
        // pixels gives Min(4, 6) = 4, leaving height unused.
        var scale = Math.Min(expectedWidth / boundingBox.Width, expectedHeight / boundingBox.Height);

        using (var surface = SkiaSharp.SKSurface.Create(
                   new SkiaSharp.SKImageInfo(expectedWidth, expectedHeight)))
        {
            // Same origin offsets as the scaled export, but with no border term.
            var coordinateSystem = new RenderCoordinateSystem(
                scale,
                (boundingBox.Width - boundingBox.P1.X) * scale,
                (boundingBox.Height + boundingBox.P0.Y) * scale);

            var shaderStorage = new Dictionary<Guid, SkiaSharp.SKShader>();
            var renderCanvas = new SkiaRenderCanvas(surface, coordinateSystem, shaderStorage);

            foreach (var element in elements)
            {
                element.Draw(renderCanvas);
            }

            var image = renderCanvas.ExportAsBitmap();

            shaderStorage.Values.DisposeAll();
            shaderStorage.Clear();

            return image;
        }
    }
}
