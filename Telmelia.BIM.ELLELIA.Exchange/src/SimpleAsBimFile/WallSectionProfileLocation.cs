namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

/// <summary>
///     Location
/// </summary>
public enum WallSectionProfileLocation
{
    /// <summary>
    ///     Template dependend position. Can occur separately.
    /// </summary>
    Always,

    /// <summary>
    ///     Option: Top table template required.
    /// </summary>
    Top,

    /// <summary>
    ///     Option: Bottom table template required.
    /// </summary>
    Bottom,

    /// <summary>
    ///     Option: Stub wall template required.
    /// </summary>
    Left,

    /// <summary>
    ///     Option: Mullion template required.
    /// </summary>
    Right,

    /// <summary>
    ///     Optional! Highlight free-standing; between ceiling and floor or from ceiling to available space
    /// </summary>
    Free,

    /// <summary>
    ///     Perimeter profile aka. sight profile
    /// </summary>
    Circulating
}
