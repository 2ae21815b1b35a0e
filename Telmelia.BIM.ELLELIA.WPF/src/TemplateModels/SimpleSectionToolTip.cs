/*
 * Tooltip that draws a set of section block elements with a Skia renderer. SetSectionBlocks
 * records in IsAvailable whether any blocks exist and hands the renderer one render element per
 * block. Whenever the renderer's control changes size, the drawing is centred and the canvas is
 * redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.Renderer;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class SimpleSectionToolTip
    {
        public ObservableObject<bool> IsAvailable { get; } = new ObservableObject<bool>(true);

        public SkiaRenderable Renderer { get; } = new SkiaRenderable(2f);

        public SimpleSectionToolTip()
        {
            // The handler stays subscribed for the tooltip's lifetime and ignores the event
            // arguments.
            Renderer.Control.SizeChanged += (_, _) => Render();
        }

        private void Render()
        {
            Renderer.CenterDrawing();
            Renderer.Control.RenderCanvas();
        }

        public void SetSectionBlocks(IReadOnlyList<BlockElement> blockElements)
        {
            if (blockElements is null)
            {
                throw new ArgumentNullException(nameof(blockElements));
            }

            // An empty list is allowed. IsAvailable becomes false, and an empty element list is
            // still passed to the renderer.
            var isAvailable = blockElements.Count > 0;
            IsAvailable.Value = isAvailable;

            List<BlockRenderElement> renderElements = blockElements.Select(blockElement =>
                new BlockRenderElement(blockElement, DepthSpan.Zero, 1f, false)).ToList();

            Renderer.SetRenderElements(renderElements);
        }
    }
}
