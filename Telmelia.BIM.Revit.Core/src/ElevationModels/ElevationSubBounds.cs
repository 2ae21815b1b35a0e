/*
 * Width and height of a part of an elevation, together with its minimum and maximum corner points.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class ElevationSubBounds
{
    public double Width { get; }

    public double Height { get; }

    public Location Minimum { get; }

    public Location Maximum { get; }

    /// <summary>
    /// Width and height must be greater than zero, so 0.0 or -5.0 throws
    /// ArgumentOutOfRangeException. Minimum and Maximum aren't checked against each other or
    /// against the size.
    /// </summary>
    public ElevationSubBounds(double width, double height, Location minimum, Location maximum)
    {
        if (width <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(width));

        if (height <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(height));

        Width = width;
        Height = height;
        Minimum = minimum;
        Maximum = maximum;
    }
}
