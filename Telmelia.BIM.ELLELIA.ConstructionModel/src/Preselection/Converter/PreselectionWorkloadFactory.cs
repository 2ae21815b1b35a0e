/*
 * Builds the editable preselection workload for a construction. Each root-grid edge is placed in
 * the same doubled-index grid used for preselection items. Every sash, filling, rail and profile
 * value comes from a caller-set override keyed by GUID when one exists, and otherwise from the
 * edge's section and surface payloads. Callers fill the override collections and StartItems after
 * CreateInstance and before Create. ConvertFromContainer instead rebuilds a workload from existing
 * preselection items and reads only StartItems. With changeSystem set, sections and the
 * system-bound profile values are left null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;

public sealed class PreselectionWorkloadFactory
{
    /// <summary>
    /// GetSide looks up sash type, filling and rail overrides by the surface's UniqueIdentifier,
    /// not by the edge's.
    /// </summary>
    public PreselectionOverrides<SashType> SashTypes { get; } = new();

    public PreselectionOverrides<Filling> Fillings { get; } = new();

    public PreselectionOverrides<int> Rails { get; } = new();

    /// <summary>
    /// GetProfiles looks up profile, side profile, bottom configuration, double casement and
    /// profile type overrides by the edge's UniqueIdentifier.
    /// </summary>
    public PreselectionOverrides<int> Profiles { get; } = new();

    public PreselectionOverrides<int> ProfilesSide1 { get; } = new();

    public PreselectionOverrides<int> ProfilesSide2 { get; } = new();

    public PreselectionOverrides<int> BottomConfigurations { get; } = new();

    public PreselectionOverrides<int> DoubleCasements { get; } = new();

    public PreselectionOverrides<TypeOfProfile> ProfileTypes { get; } = new();

    /// <summary>
    /// When this list is not empty, Create and ConvertFromContainer use it in place of the default
    /// start items; when it is empty, every vertical edge becomes a start item.
    /// </summary>
    public List<Guid> StartItems { get; } = new();

    /// <summary>
    /// Filled once in CreateInstance from every Edge in the root grid; Create finds edges in it by
    /// their two endpoints.
    /// </summary>
    private readonly EdgeLookup _edgeLookUp;
    /// <summary>
    /// Holds the axis lengths as read from the construction; Create adds one to each to get lattice
    /// point counts.
    /// </summary>
    private readonly Point _size;
    /// <summary>
    /// When true, every workload gets a null section and null profile, side profile and bottom
    /// configuration values; double casement and profile type are kept.
    /// </summary>
    private readonly bool _changeSystem;

    private PreselectionWorkloadFactory(EdgeLookup edgeLookUp, Point size, bool changeSystem)
    {
        this._edgeLookUp = edgeLookUp ?? throw new ArgumentNullException(nameof(edgeLookUp));
        this._size = size;
        this._changeSystem = changeSystem;
    }

    /// <summary>
    /// The edge index and size are captured here, once; after this, Create reads only them and not
    /// the construction.
    /// </summary>
    public static PreselectionWorkloadFactory CreateInstance(Construction construction, bool changeSystem = false)
    {
        if (construction == null) {
            throw new ArgumentNullException(nameof(construction));
        }

        var width = construction.Size[ConstructionModel.Fields.FieldDirection.AxisX].CurrentLength;
        var height = construction.Size[ConstructionModel.Fields.FieldDirection.AxisY].CurrentLength;

        var size = new Point(width, height);

        var edgeLookUp = new EdgeLookup(true);

        foreach (var edge in construction.RootGrid.Elements.OfType<Core.Edge>()) {
            edgeLookUp.Add(edge);
        }

        return new PreselectionWorkloadFactory(edgeLookUp, size, changeSystem);
    }

    /// <summary>
    /// Sets one mode on all nine override collections at once; how a mode changes lookups is
    /// decided inside PreselectionOverrides.
    /// </summary>
    public void SetPreselectionOverrrideMode(PreselectionOverrrideMode mode)
    {
        this.SashTypes.Mode = mode;
        this.Fillings.Mode = mode;
        this.Rails.Mode = mode;
        this.Profiles.Mode = mode;
        this.ProfilesSide1.Mode = mode;
        this.ProfilesSide2.Mode = mode;
        this.BottomConfigurations.Mode = mode;
        this.DoubleCasements.Mode = mode;
        this.ProfileTypes.Mode = mode;
    }

    /// <summary>
    /// Uses the same layout as ConvertToPreselection, with edges from the lookup. A 2×1
    /// construction gives 3×2 lattice points and a 3×5 grid, with vertical edges at odd rows and
    /// even columns and horizontal edges at even rows and odd columns. Endpoint pairs that are not
    /// in the lookup leave their cell null.
    /// </summary>
    public PreselectionConfiguration Create()
    {
        var columns = this._size.X + 1;
        var rows = this._size.Y + 1;
        var cols = (2 * columns) - 1;

        var grid = new PreselectionWorkload[(2 * rows) - 1, cols];

        for (var c = 0; c < columns; c++) {
            for (var r = 0; r < rows; r++) {
                if (r != rows - 1) {
                    // The last row is excluded above, so the modulo never wraps and r1 is r + 1.
                    var r1 = (r + 1) % rows;
                    var firstPoint = new Point(c, r);
                    var secondPoint = new Point(c, r1);

                    if (_edgeLookUp.TryGetValue(firstPoint, secondPoint, out var candidate)) {
                        var rr = (2 * r) + 1;
                        var cc = 2 * c;
                        grid[rr, cc] = CreatePreselectionWorkload(candidate, new(cc, rr));
                    }
                }

                if (c != columns - 1) {
                    var c1 = (c + 1) % columns;
                    var firstPoint = new Point(c, r);
                    var secondPoint = new Point(c1, r);
                    if (_edgeLookUp.TryGetValue(firstPoint, secondPoint, out var candidate)) {
                        var rr = 2 * r;
                        var cc = (2 * c) + 1;
                        grid[rr, cc] = CreatePreselectionWorkload(candidate, new(cc, rr));
                    }
                }
            }
        }

        var workGrid = new Container2d<PreselectionWorkload>(grid);

        // Start items are chosen after the grid is built because the defaults are read from its
        // filled cells.
        var startItems = StartItems.Count > 0
            ? StartItems
            : GenerateDefaultStartItems(workGrid);

        return new PreselectionConfiguration(workGrid, startItems);
    }

    /// <summary>
    /// Every cell takes its values from the item itself, with all requirement flags set to true;
    /// none of the override collections is consulted, only StartItems.
    /// </summary>
    public PreselectionConfiguration ConvertFromContainer(Container2d<PreselectionItem> preselectionContainer)
    {
        if (preselectionContainer == null) {
            throw new ArgumentNullException(nameof(preselectionContainer));
        }

        var workGrid = preselectionContainer.SelectContainer(
            (_, _, item) => {
                if (item == null) {
                    return null;
                }

                // Both sides receive the same default requirement.
                var requirement = SideRequirement.GenerateDefaultRequirement(true);

                var profileCombination = ProfileCombination.FromSectionInstance(item.Section);

                // If allowed, that is, we don't have a systemChange on this configuration,
                // then we use the override, otherwise we use the default configuration
                PreselectionRequirement<int?> profile = new(this._changeSystem ? null : profileCombination.Profile, true);
                PreselectionRequirement<int?> profileSide1 = new(this._changeSystem ? null : profileCombination.ProfileSide1, true);
                PreselectionRequirement<int?> profileSide2 = new(this._changeSystem ? null : profileCombination.ProfileSide2, true);
                PreselectionRequirement<int?> bottomConfiguration = new(this._changeSystem ? null : profileCombination.BottomConfiguration, true);
                // Double casement and profile type are kept even under a system change, as in
                // GetProfiles.
                PreselectionRequirement<int?> doubleCasement = new(profileCombination.DoubleCasement, true);
                PreselectionRequirement<TypeOfProfile?> profileType = new(profileCombination.ProfileType, true);

                PreselectionWorkSide side1 = new(item.Side1, requirement);
                PreselectionWorkSide side2 = new(item.Side2, requirement);
                PreselectionWorkProfiles profiles = new(profile, profileSide1, profileSide2, doubleCasement, bottomConfiguration, profileType);

                // Under a system change the workload carries no section, as in
                // CreatePreselectionWorkload.
                var workload = new PreselectionWorkload(item.Guid,
                                                        item.ArrayPosition,
                                                        this._changeSystem ? null : item.Section,
                                                        item.Alignment,
                                                        side1,
                                                        side2,
                                                        profiles);

                return workload;
            });

        var startItems = StartItems.Count > 0
            ? StartItems
            : GenerateDefaultStartItems(workGrid);

        return new PreselectionConfiguration(workGrid, startItems);
    }

    /// <summary>
    /// The as-cast means an edge without a SectionGridPayload gives a null section, so GetProfiles
    /// and GetSide fall back to their defaults.
    /// </summary>
    private PreselectionWorkload CreatePreselectionWorkload(Core.Edge edge, Point arrayPosition)
    {
        var alignment = AlignmentUtils.GetAlignment(edge);
        var sectionPayload = edge.GetPayload() as SectionGridPayload;
        var profiles = GetProfiles(edge.UniqueIdentifier, sectionPayload?.SectionInstance);
        var side1 = GetSide(edge.SurfaceSide1, sectionPayload?.SectionInstance?.Side1);
        var side2 = GetSide(edge.SurfaceSide2, sectionPayload?.SectionInstance?.Side2);

        return new PreselectionWorkload(
                                        edge.UniqueIdentifier,
                                        arrayPosition,
                                        this._changeSystem ? null : sectionPayload?.SectionInstance,
                                        alignment,
                                        side1,
                                        side2,
                                        profiles
                                       );
    }

    /// <summary>
    /// Each value is resolved the same way. An override for the edge GUID is used if TryGetValue
    /// finds one, otherwise the section's value. Without either, the three profiles default to -1,
    /// bottom configuration and double casement to 0, and the profile type to Standard. For
    /// example, if Profiles holds 12 for this GUID the profile is 12; with no entry and no section
    /// it is -1.
    /// </summary>
    private PreselectionWorkProfiles GetProfiles(Guid guid, SectionInstance section)
    {
        int profileValue;
        var profileContained = this.Profiles.TryGetValue(guid, out profileValue, out var profileOverrided);
        if (profileContained is false) {
            profileValue = section?.Section.Profile ?? -1;
        }

        int profileSide1Value;
        var profileSide1Contained = this.ProfilesSide1.TryGetValue(guid, out profileSide1Value, out var profileSide1Overrided);
        if (profileSide1Contained is false) {
            profileSide1Value = section?.Side1.Profile ?? -1;
        }

        int profileSide2Value;
        var profileSide2Contained = this.ProfilesSide2.TryGetValue(guid, out profileSide2Value, out var profileSide2Overrided);
        if (profileSide2Contained is false) {
            profileSide2Value = section?.Side2.Profile ?? -1;
        }

        int configurationValue;
        var configurationContained = this.BottomConfigurations.TryGetValue(guid, out configurationValue, out var configurationOverrided);
        if (configurationContained is false) {
            configurationValue = section?.Section.BottomProfile ?? 0;
        }

        int casementValue;
        var casementContained = this.DoubleCasements.TryGetValue(guid, out casementValue, out var casementOverrided);
        if (casementContained is false) {
            casementValue = section?.InstanceDoubleCasementSide() ?? 0;
        }

        TypeOfProfile typeValue;
        var typeContained = this.ProfileTypes.TryGetValue(guid, out typeValue, out var typeOverrided);
        if (typeContained is false) {
            typeValue = section?.Section.GetTypeOfProfile() ?? TypeOfProfile.Standard;
        }

        // A system change nulls these four values even when they came from an override, while
        // their overridden flags are still passed on.
        PreselectionRequirement<int?> profile = new(this._changeSystem ? null : profileValue, profileOverrided);
        PreselectionRequirement<int?> profileSide1 = new(this._changeSystem ? null : profileSide1Value, profileSide1Overrided);
        PreselectionRequirement<int?> profileSide2 = new(this._changeSystem ? null : profileSide2Value, profileSide2Overrided);
        PreselectionRequirement<int?> bottomConfiguration = new(this._changeSystem ? null : configurationValue, configurationOverrided);
        PreselectionRequirement<int?> doubleCasement = new(casementValue, casementOverrided);
        PreselectionRequirement<TypeOfProfile?> profileType = new(typeValue, typeOverrided);

        return new PreselectionWorkProfiles(profile, profileSide1, profileSide2, doubleCasement, bottomConfiguration, profileType);
    }

    /// <summary>
    /// A null surface skips every lookup and leaves each overridden flag false. It then takes sash
    /// None, a null filling, and the section side's rail or 0.
    /// </summary>
    private PreselectionWorkSide GetSide(Surface side, SectionSide sectionSide)
    {
        var insertionGridPayload = side?.GetPayload<InsertionGridPayload>();

        // SashType
        var sashTypeOverrided = false;
        // The lookup runs only for a non-null surface. If it is skipped or finds nothing, the
        // insertion payload's sash type is used, or None when there is no payload.
        SashType sashType = (side is not null && this.SashTypes.TryGetValue(side.UniqueIdentifier, out sashType, out sashTypeOverrided)) is false
            ? insertionGridPayload?.SashType ?? SashType.None
            : sashType;

        // Filling
        var fillingOverrided = false;
        // The filling may stay null here; it becomes FillingType.None when the PreselectionSide is
        // built.
        Filling filling = (side is not null && this.Fillings.TryGetValue(side.UniqueIdentifier, out filling, out fillingOverrided)) is false
            ? insertionGridPayload?.Filling
            : filling;

        // Rail
        var railOverrided = false;
        // Without an override the rail comes from the section side, or 0 when there is no section
        // side.
        int rail = (side is not null && this.Rails.TryGetValue(side.UniqueIdentifier, out rail, out railOverrided)) is false
            ? sectionSide?.Rail ?? 0
            : rail;

        PreselectionSide preselectionSide = new(sashType.AsDataBaseType(), filling?.FillingType ?? FillingType.None, rail);
        // The three flags record which values came from an override lookup.
        SideRequirement requirement = new(sashTypeOverrided, fillingOverrided, railOverrided);

        return new PreselectionWorkSide(preselectionSide, requirement);
    }

    /// <summary>
    /// Collects vertical edge cells, meaning even columns and odd rows, in increasing column order
    /// and top to bottom within a column. The grid's row count is odd, so r &lt; Rows - 1 still
    /// reaches the last odd row. For example, with 3 rows and 5 columns the cells [1,0], [1,2] and
    /// [1,4] are checked, and empty cells are skipped.
    /// </summary>
    private static IReadOnlyList<Guid> GenerateDefaultStartItems(Container2d<PreselectionWorkload> workload)
    {
        var startItems = new List<Guid>();
        for (var c = 0; c < workload.Columns; c += 2) {
            for (var r = 1; r < workload.Rows - 1; r += 2) {
                if (workload[r, c] != null) {
                    startItems.Add(workload[r, c].Guid);
                }
            }
        }

        return startItems;
    }
}
