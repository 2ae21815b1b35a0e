/*
 * Describes a glass or panel filling with its thermal values, captions and layer build-up. The
 * constructor rejects null strings and lists. It then computes TotalThickness once from the pane
 * and gap widths, so the total reflects the list contents at construction time.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class Filling : IDatabaseItem
{
    public Filling(
        int id,
        float uValue,
        float psi,
        int favorite,
        int sharedId,
        string constructionString,
        FillingType fillingType,
        string userCaption,
        string generatedCaption,
        string generatedName,
        IReadOnlyList<int> paneWidths,
        IReadOnlyList<int> gapWidths)
    {
        Id = id;
        UValue = uValue;
        Psi = psi;
        Favorite = favorite;
        SharedId = sharedId;
        ConstructionString = constructionString ?? throw new ArgumentNullException(nameof(constructionString));
        FillingType = fillingType;
        UserCaption = userCaption ?? throw new ArgumentNullException(nameof(userCaption));
        GeneratedCaption = generatedCaption ?? throw new ArgumentNullException(nameof(generatedCaption));
        GeneratedName = generatedName ?? throw new ArgumentNullException(nameof(generatedName));

        PaneWidths = paneWidths ?? throw new ArgumentNullException(nameof(paneWidths));
        GapWidths = gapWidths ?? throw new ArgumentNullException(nameof(gapWidths));

        // Sum of all pane widths plus all gap widths. For panes 4 and 4 with one gap of 16, this
        // gives 24. An empty list contributes 0.
        TotalThickness = paneWidths.Sum() + gapWidths.Sum();
    }

    public int Id { get; }
    public float Psi { get; }
    public float UValue { get; }
    public int Favorite { get; }
    public int SharedId { get; }
    public string ConstructionString { get; }
    public FillingType FillingType { get; }
    public string UserCaption { get; }
    public string GeneratedCaption { get; }
    public string GeneratedName { get; }
    public IReadOnlyList<int> PaneWidths { get; }
    public IReadOnlyList<int> GapWidths { get; }
    public int TotalThickness { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // The construction string serves as the filling's text form.
        return ConstructionString;
    }
}
