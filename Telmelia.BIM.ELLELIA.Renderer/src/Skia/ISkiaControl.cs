using System.Windows;
using System.Windows.Media;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    /// <summary>
    /// Represents a hostable skia element.
    /// </summary>
    public interface ISkiaControl : IInputElement
    {
        /// <summary>
        /// If provided, canvas will be filled with color before drawing <see cref="Renderable"/>.
        /// </summary>
        Color? RenderBackground { get; set; }

        /// <summary>
        /// Check if pixel scaling should be performed.
        /// </summary>
        bool PixelScaling { get; set; }

        /// <summary>
        /// Provider of the <see cref="SKSurface"/> where <see cref="Renderable"/> will draw at.
        /// </summary>
        ISkiaRenderable Renderable { get; set; }

        /// <summary>
        /// Render the control.
        /// </summary>
        void RenderCanvas();
    }
}
