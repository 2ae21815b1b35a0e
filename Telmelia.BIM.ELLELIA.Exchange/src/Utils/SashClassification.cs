namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

/// <summary>
///     SashClassification
/// </summary>
public enum SashClassification
{
    /// <summary>
    ///     No Insertion
    /// </summary>
    None = 0,

    /// <summary>
    ///     DoorSash
    /// </summary>
    Door = 1,

    /// <summary>
    ///     WindowSash
    /// </summary>
    Window = 2,

    /// <summary>
    /// The values 1, 2 and 4 are explicit powers of two. A new value should keep to free bits so it
    /// does not collide.
    /// </summary>
    LiftAndSlide = 4,
}
