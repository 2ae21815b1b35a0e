namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

/// <summary>
///     WallSectionProfileKeys
/// </summary>
public static class WallSectionProfileKeys
{
    /// <summary>
    ///     WallSectionProfiles
    /// </summary>
    public const string WallSectionProfiles = "WallsectionProfiles";

    /// <summary>
    ///     WallSectionProfile
    /// </summary>
    public const string WallSectionProfile = "WallsectionProfile";

    /// <summary>
    ///     Alignment
    /// </summary>
    public const string Alignment = "Alignment";

    /// <summary>
    ///     Guid
    /// </summary>
    public const string Guid = "Guid";
}
