/*
 * Names three image formats: PNG, BMP and SVG.
 */
using System.Resources;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public enum ResourceImageType
{
	Png,
	Bmp,
	Svg,
}
