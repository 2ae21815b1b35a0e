/*
 * Blends each RGB channel of a color toward a shift color in proportion to the shift color's
 * alpha, keeping the original alpha. A shift alpha of 0 leaves the color unchanged, and 255
 * replaces its channels.
 */
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.Renderer.Rendering;

public static class ColorShifter
{
    public static Color Shift(Color color, Color shiftColor)
    {
        var r = ConvertShift(color.R, shiftColor.R, shiftColor.A);
        var g = ConvertShift(color.G, shiftColor.G, shiftColor.A);
        var b = ConvertShift(color.B, shiftColor.B, shiftColor.A);
        var a = color.A;
        return Color.FromArgb(a, r, g, b);
    }

    private static byte ConvertShift(byte color, byte shiftColor, byte alpha)
    {
        // Example: channel 100 shifted toward 200 with alpha 51 gives 100 + 100 × 51 / 255 = 120.
        // Results are clamped to 0..255, and the fraction is truncated by the byte cast.
        var shiftValue = (shiftColor - color) * alpha / 255f;
        var resultColor = color + shiftValue;
        if (resultColor > 255)
        {
            return 255;
        }

        if (resultColor < 0)
        {
            return 0;
        }

        return (byte)Math.Abs(resultColor);
    }
}
