namespace Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;

/// <summary>
/// Sill under the elevation: its offsets, the sheet ledge (thickness, tilt in degrees, depth,
/// mounting, drip) and the sill profile (depth, height). The ledge and profile values apply only
/// with their availability flags.
/// </summary>
public sealed record SillInformation(
    int OffsetDepth,
    int OffsetHeight,
    bool LedgeAvailable,
    int LedgeThickness,
    int LedgeTilt,
    int LedgeDepth,
    int LedgeMounting,
    int LedgeDrip,
    bool ProfileAvailable,
    int ProfileDepth,
    int ProfileHeight)
{
    /// <summary>
    /// No sill: every value 0, no ledge and no profile.
    /// </summary>
    public static SillInformation Empty { get; } = new(0, 0, false, 0, 0, 0, 0, 0, false, 0, 0);

    public bool HasLedge() => LedgeAvailable;

    public bool HasProfile() => ProfileAvailable;
}
