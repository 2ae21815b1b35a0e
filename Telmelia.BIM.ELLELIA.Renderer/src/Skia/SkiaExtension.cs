using System.Drawing;
using System.Numerics;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia;

/// <summary>
/// Extensions for Skia
/// </summary>
public static class SkiaExtension {
    /// <summary>
    /// The channels are copied as they are, with alpha kept.
    /// </summary>
    public static SKColor ConvertToSkColor(this System.Windows.Media.Color color) {
        return new SKColor(color.R, color.G, color.B, color.A);
    }

    /// <summary>
    /// This overload takes the System.Drawing colour, so it can be used alongside the WPF one.
    /// </summary>
    public static SKColor ConvertToSkColor(this Color color) {
        return new SKColor(color.R, color.G, color.B, color.A);
    }

    /// <summary>
    /// Convert <see cref="Vector3"/> to <see cref="Vector2"/>
    /// </summary>
    /// <param name="point"></param>
    /// <returns>
    /// A point <see cref="Vector2"/>
    /// </returns>
    public static Vector2 ToVector2(this Vector3 point) {
        // Z is dropped, which gives a plan projection onto X and Y.
        return new Vector2(point.X, point.Y);
    }

    /// <summary>
    /// Convert <see cref="Vector2"/> to <see cref="SKPoint"/>
    /// </summary>
    /// <param name="vector"></param>
    /// <returns>
    /// A <see cref="SKPoint"/>
    /// </returns>
    public static SKPoint ToSkPoint(this Vector2 vector) {
        return new SKPoint(vector.X, vector.Y);
    }
}
