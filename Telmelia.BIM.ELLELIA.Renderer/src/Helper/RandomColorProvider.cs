/*
 * Produces random System.Drawing colors from one shared Random. Random.Next(255) returns 0 through
 * 254, so each channel, alpha included in CreateArgb, falls in that range.
 */
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public static class RandomColorProvider
{
    private static readonly Random _random = new();

    public static Color CreateRgb()
    {
        return Color.FromArgb(RandomByte(), RandomByte(), RandomByte());
    }

    public static Color CreateArgb()
    {
        return Color.FromArgb(RandomByte(), CreateRgb());
    }

    private static byte RandomByte()
    {
        return (byte)_random.Next(255);
    }
}
