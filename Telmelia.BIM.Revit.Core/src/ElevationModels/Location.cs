/*
 * An immutable 2D point. Zero equals the struct default value of (0, 0).
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public readonly struct Location
{
    public static Location Zero { get; } = new Location(0.0, 0.0);

    public Location(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double X { get; }

    public double Y { get; }
}
