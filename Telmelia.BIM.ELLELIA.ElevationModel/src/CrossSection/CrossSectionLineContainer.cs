namespace Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;

/// <summary>
/// Declares a line container.
/// </summary>
public sealed class CrossSectionLineContainer
{
    /// <summary>
    /// Gets a collection of cross-section lines.
    /// </summary>
    public List<CrossSectionLine> Items { get; } = new List<CrossSectionLine>();
}
