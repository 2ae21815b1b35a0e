namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Defines what a <see cref="Suite"/> contains.
/// </summary>
/// <param name="ContainsWindow">Is a window inside this suite?</param>
/// <param name="ContainsDoor">Is a door inside this suite?</param>
/// <param name="ContainsMullion">Is a mullion inside this suite?</param>
/// <param name="ContainsDoubleCasement">Is a double casement (twin window/door/...) inside this suite?</param>
/// <param name="ContainsLiftAndSlide">Is a lift and slide inside this suite?</param>
public readonly record struct SuiteContent(
    bool ContainsWindow,
    bool ContainsDoor,
    bool ContainsMullion,
    bool ContainsDoubleCasement,
    bool ContainsLiftAndSlide)
{
    /// <summary>
    /// Gets a instance defines no content.
    /// </summary>
    public static SuiteContent Empty { get; } = new (false, false, false, false, false);
}
