using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia;

/// <summary>
/// Any object which provides Skia rendering operations.
/// </summary>
public interface ISkiaRenderable
{
	/// <summary>
	/// Renders a Skia export based on the assembly settings.
	/// </summary>
	/// <param name="surface">The Skia surface object to write the render instructions on.</param>
	void Render(SKSurface surface);
}
