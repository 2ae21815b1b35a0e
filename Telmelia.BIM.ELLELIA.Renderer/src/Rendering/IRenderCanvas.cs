using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Rendering;

/// <summary>
/// Defines an abstract interface for rendering graphic objects.
/// Upon initialization of a render canvas, it is required to provide
/// a base geometry of a profile cross section. This way, the render
/// canvas can adjust its coordinate system to the properties of
/// the profile cross section.
/// </summary>
public interface IRenderCanvas
{
	/// <summary>
	/// Each contour is a separate ring of the same filled shape.
	/// </summary>
	void DrawColoredPolygon(Color fillColor, params IReadOnlyList<Vector2>[] contours);

	/// <summary>
	/// The direction gives the profile's orientation, so the texture can be aligned with it.
	/// </summary>
	void DrawTexturedPolygon(Texture texture, Vector2 textureDirection, params IReadOnlyList<Vector2>[] contours);

	/// <summary>
	/// When close is set, the last point is joined back to the first; a null pattern means a solid
	/// line.
	/// </summary>
	void DrawLines(IReadOnlyList<Vector2> contour, Color lineColor, float lineWidth, bool close, IReadOnlyList<float>? linePattern = null);

	void DrawTextOnPath(IReadOnlyList<Vector2> contour, Color textColor, float textSize, float textOffset, string text);

	void DrawBlockElement(BlockElement blockElement, float lineWidth, bool drawDebugElements);

    [Obsolete("This method shouldn't exists like this, it needs to work independent from Skia")]
    void DrawSkPicture(SKPicture bitmap, SKMatrix imageTransformation);

    Bitmap ExportAsBitmap();
}
