/*
 * Places one EmergencySymbolInformation at an origin with a size and a rotation, so several
 * references can share one symbol definition.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class EmergencySymbolReference
{
    /// <summary>
    /// The checks run in order: width, then height, then a null symbol. A call with width 0 and a
    /// null symbol therefore reports width. Rotation and origin accept any value.
    /// </summary>
    public EmergencySymbolReference(EmergencySymbolInformation emergencySymbol, Location origin, double width, double height, double rotation)
    {
        if (width <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(width));

        if (height <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(height));

        EmergencySymbol = emergencySymbol ?? throw new ArgumentNullException(nameof(emergencySymbol));
        Origin = origin;
        Width = width;
        Height = height;
        Rotation = rotation;
    }

    public EmergencySymbolInformation EmergencySymbol { get; }

    public Location Origin { get; }

    public double Width { get; }

    public double Height { get; }

    public double Rotation { get; }
}
