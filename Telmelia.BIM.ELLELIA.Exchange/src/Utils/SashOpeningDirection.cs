namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

/// <summary>
///     SashOpeningDirection
/// </summary>
public enum SashOpeningDirection
{
    /// <summary>
    ///     No Insertion
    /// </summary>
    None,

    /// <summary>
    ///     Left
    /// </summary>
    Left,

    /// <summary>
    ///     Right
    /// </summary>
    Right,

    /// <summary>
    /// Top and Bottom take the implicit values 3 and 4 from their position. Inserting a member
    /// above them shifts those values.
    /// </summary>
    Top,
    Bottom,
}
