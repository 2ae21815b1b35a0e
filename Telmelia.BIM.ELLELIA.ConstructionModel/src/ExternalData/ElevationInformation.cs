using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;

/// <summary>
/// Free-text details of the elevation: its name (required for saving), comment and description.
/// Equal values compare equal, so an edit that changes nothing can be told apart.
/// </summary>
public sealed record ElevationInformation(string Name, string Comment, string Description)
{
    /// <summary>
    /// The information of a new elevation: no name, comment or description.
    /// </summary>
    public static ElevationInformation Empty { get; } = new(string.Empty, string.Empty, string.Empty);

    /// <summary>
    /// A name is valid when it holds more than white space.
    /// </summary>
    public static bool IsTextValid(string? text) => !string.IsNullOrWhiteSpace(text);

    /// <summary>
    /// The name, or the translated default name of a new elevation while the name is not valid.
    /// </summary>
    public string GetNameOrDefault() => IsTextValid(Name) ? Name : GlobalTranslation.Instance.Tx("Neue Position");
}
