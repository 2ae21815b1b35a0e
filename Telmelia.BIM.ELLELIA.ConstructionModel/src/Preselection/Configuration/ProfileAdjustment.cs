namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <summary>
///     The settings for the profile adjustment.
/// </summary>
/// <remarks>
///     The default settings are to fetch the latest profiles. No values are being kept. This will result in a completely
///     new set of profiles, nothing in
///     the generated set of profiles will reference any profile contained in the original configuration.
/// </remarks>
public readonly struct ProfileAdjustment
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProfileAdjustment" /> struct.
    /// </summary>
    /// <param name="keepStartItems">
    ///     A value indicating whether the start items should also be kept. This will result in a
    ///     configuration that is directly derived from the original configuration where the start items are kept.
    /// </param>
    /// <param name="keepId">
    ///     A value indicating whether the ID's of the profiles should be kept. This will result in a configuration
    ///     that is almost directly derived from the original configuration.
    /// </param>
    /// <param name="keepType">
    ///     A value indicating whether the types of the profiles should be kept. This will result in a configuration
    ///     that will use the same profiles as the original configuration in those cases, where it is possible to do so.
    /// </param>
    public ProfileAdjustment(bool keepStartItems, bool keepId, bool keepType)
    {
        // With all three flags false, no profile of the original is reused in the new
        // configuration.
        KeepStartItems = keepStartItems;
        KeepId = keepId;
        KeepType = keepType;
    }

    /// <summary>
    ///     Gets a value indicating whether the start items should also be kept. This will result in a configuration that is
    ///     directly derived from the original configuration
    ///     where the start items are kept.
    /// </summary>
    public bool KeepStartItems { get; }

    /// <summary>
    ///     Gets a value indicating whether the ID's of the profiles should be kept. This will result in a configuration that
    ///     is almost directly derived from the
    ///     original configuration.
    /// </summary>
    public bool KeepId { get; }

    /// <summary>
    ///     Gets a value indicating whether the types of the profiles should be kept. This will result in a configuration that
    ///     will use the same profiles as
    ///     the original configuration in those cases, where it is possible to do so.
    /// </summary>
    public bool KeepType { get; }
}
