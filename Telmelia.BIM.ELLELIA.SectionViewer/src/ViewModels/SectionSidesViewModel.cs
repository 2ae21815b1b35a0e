/*
 * Fills a display model for one side of a section from a SectionSide, with profile details looked
 * up through IDataAccessor. ApplyValues checks all three arguments for null before it writes
 * anything. It then writes the side's fields as strings, resolves the profile block and formats
 * the filling. Last, it hands the exterior and interior width records to the two nested
 * SectionSideWidthsViewModel instances.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using System;
using System.Globalization;

namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels;

public sealed class SectionSidesViewModel : NotifyingObject
{
    public SectionSidesViewModel()
    {
    }

    public ObservableObject<string> Side { get; } = new(string.Empty);
    public ObservableObject<string> ProfileId { get; } = new(string.Empty);
    public ObservableObject<string> ProfileName { get; } = new(string.Empty);
    public ObservableObject<string> ProfileDescription { get; } = new(string.Empty);
    public ObservableObject<string> SashType { get; } = new(string.Empty);
    public ObservableObject<string> Filling { get; } = new(string.Empty);
    public ObservableObject<string> Rail { get; } = new(string.Empty);
    public ObservableObject<string> GlassZ { get; } = new(string.Empty);
    public ObservableObject<string> MaxZ { get; } = new(string.Empty);
    public ObservableObject<string> MinZ { get; } = new(string.Empty);
    public ObservableObject<string> TotalWidth { get; } = new(string.Empty);

    /// <summary>
    /// Both nested models are created once with the parent and refilled by each ApplyValues call,
    /// so the view can bind to them directly.
    /// </summary>
    public SectionSideWidthsViewModel SectionWidthsExterior { get; } = new();
    public SectionSideWidthsViewModel SectionWidthsInterior { get; } = new();

    public void ApplyValues(IDataAccessor dataAccessor, Suite suite, SectionSide sectionSide)
    {
        if (dataAccessor is null)
        {
            throw new ArgumentNullException(nameof(dataAccessor));
        }

        if (suite is null)
        {
            throw new ArgumentNullException(nameof(suite));
        }

        if (sectionSide is null)
        {
            throw new ArgumentNullException(nameof(sectionSide));
        }

        Side.Value = sectionSide.Side.ToString();
        ProfileId.Value = sectionSide.Profile.ToString();

        // A profile id of zero or less is treated as no profile, so no lookup is made. Name and
        // description then fall back to empty, and so does a positive id for which GetBlockBy
        // returns null.
        Block? profile = sectionSide.Profile > 0 ? dataAccessor.GetBlockBy(sectionSide.Profile) : null;
        ProfileName.Value = profile?.Name ?? string.Empty;
        ProfileDescription.Value = profile?.Description ?? string.Empty;

        SashType.Value = sectionSide.Sashtype.ToString();
        // Filling shows as "id | type name | construction", and as "-1" when there is none.
        // Enum.GetName returns null for a value not defined in FillingType, and that null is
        // written as empty text in the string.
        Filling.Value = sectionSide.Filling is not null
            ? $"{sectionSide.Filling.Id} | {Enum.GetName(typeof(FillingType), sectionSide.Filling.FillingType)} | {sectionSide.Filling.ConstructionString}"
            : "-1";
        Rail.Value = sectionSide.Rail.ToString();

        GlassZ.Value = sectionSide.GlassZ.ToString(CultureInfo.InvariantCulture);
        MaxZ.Value = sectionSide.MaxZ.ToString(CultureInfo.InvariantCulture);
        MinZ.Value = sectionSide.MinZ.ToString(CultureInfo.InvariantCulture);
        TotalWidth.Value = sectionSide.GetTotalWidth().ToString(CultureInfo.InvariantCulture);

        // Indexing by SectionPerspective picks the width record for that side, and the nested
        // model's ApplyValues throws if the record is null.
        SectionSideWidths exteriorWidths = sectionSide[SectionPerspective.Exterior];
        SectionWidthsExterior.ApplyValues(exteriorWidths);

        SectionSideWidths interiorWidths = sectionSide[SectionPerspective.Interior];
        SectionWidthsInterior.ApplyValues(interiorWidths);
    }
}
