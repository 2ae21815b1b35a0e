/*
 * A glass or panel filling described by its pane widths and spacer widths. CalculateThickness sums
 * both lists, and CreateTitle uses that total plus the widths listed one after another to make a
 * label. Empty is a shared, zero-thickness instance.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class Filling
{
    /// <summary>
    /// A shared instance with type Unknown and no widths: its thickness is 0 and its title is "0 mm
    /// ()".
    /// </summary>
    public static Filling Empty { get; } = new Filling(FillingType.Unknown, Array.Empty<int>(), Array.Empty<int>(), string.Empty);

    public Filling(FillingType fillingType, IReadOnlyList<int> paneWidths, IReadOnlyList<int> spacerWidths, string description)
    {
        FillingType = fillingType;
        PaneWidths = paneWidths ?? throw new ArgumentNullException(nameof(paneWidths));
        SpacerWidths = spacerWidths ?? throw new ArgumentNullException(nameof(spacerWidths));
        Description = description ?? throw new ArgumentNullException(nameof(description));
    }

    public FillingType FillingType { get; }

    public IReadOnlyList<int> PaneWidths { get; }

    public IReadOnlyList<int> SpacerWidths { get; }
    
    public string Description { get; }

    /// <summary>
    /// Adds every pane and every spacer. For example, panes [4, 6] and spacer [16] give 26.
    /// </summary>
    public int CalculateThickness()
    {
        return PaneWidths.Sum() + SpacerWidths.Sum();
    }

    /// <summary>
    /// The title puts each pane before the spacer with the same index. Spacers at an index equal to
    /// or past the pane count are left out of the text, but they still count in the thickness.
    /// </summary>
    public string CreateTitle()
    {
        var result = string.Empty;

        for (var i = 0; i < PaneWidths.Count; i++)
        {
            // Panes [4, 6] and spacers [16] build "4, 16, 6". The finished title is then "26 mm
            // (4, 16, 6)".
            result += $"{PaneWidths[i]}{(i < PaneWidths.Count - 1 ? ", " : string.Empty)}";

            if (SpacerWidths.Count > i)
            {
                result += $"{SpacerWidths[i]}{(i < PaneWidths.Count - 1 ? ", " : string.Empty)}";
            }
        }

        return $"{CalculateThickness()} mm ({result})";
    }
}
