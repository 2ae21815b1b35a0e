#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// The Section side inside the database.
/// </summary>
public sealed class SectionSide
{
    /// <summary>
    /// Keyed by perspective so the indexer and the range methods treat exterior and interior alike.
    /// The constructor always fills both keys, so the indexer never misses for these two values.
    /// </summary>
    private readonly IReadOnlyDictionary<SectionPerspective, SectionSideWidths> _sectionSideWidths;

    /// <summary>
    /// Initializes a new instance of the <see cref="SectionSide"/> class.
    /// </summary>
    /// <param name="side">The side.</param>
    /// <param name="exteriorSectionSideWidths">The exterior section side widths.</param>
    /// <param name="interiorSectionSideWidths">The interior section side widths.</param>
    /// <param name="sashType">Type of the sash.</param>
    /// <param name="profile">The profile.</param>
    /// <param name="filling">The filling.</param>
    /// <param name="glassZ">The glass z.</param>
    /// <param name="minZ">The minimum z.</param>
    /// <param name="maxZ">The maximum z.</param>
    /// <param name="rail">The rail.</param>
    /// <param name="relations">The relations.</param>
    /// <param name="restrictionSet">The restriction set.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public SectionSide(
        byte side,
        SectionSideWidths exteriorSectionSideWidths,
        SectionSideWidths interiorSectionSideWidths,
        DatabaseSashType sashType,
        int profile,
        Filling? filling,
        float glassZ,
        float minZ,
        float maxZ,
        int rail,
        IReadOnlyDictionary<int, SectionRelation> relations,
        IReadOnlyList<RestrictionSet> restrictionSet)
    {
        // Both width sets are required because HasWidth and GetRange read both perspectives
        // without null checks.
        if (exteriorSectionSideWidths is null)
        {
            throw new ArgumentNullException(nameof(exteriorSectionSideWidths));
        }

        if (interiorSectionSideWidths is null)
        {
            throw new ArgumentNullException(nameof(interiorSectionSideWidths));
        }

        // Unknown is rejected, so every stored side carries a concrete sash type that
        // Suite.GetSections can compare against.
        if (sashType is DatabaseSashType.Unknown)
        {
            throw new ArgumentException(nameof(sashType));
        }

        Side = side;
        Sashtype = sashType;
        Profile = profile;
        Filling = filling;
        GlassZ = glassZ;
        MinZ = minZ;
        MaxZ = maxZ;
        Rail = rail;
        // Relations and restriction sets may be empty but not null. RelationTo and callers can
        // enumerate them without guarding.
        Relations = relations ?? throw new ArgumentNullException(nameof(relations));
        RestrictionSet = restrictionSet ?? throw new ArgumentNullException(nameof(restrictionSet));
        // A fresh dictionary is built here, so the widths cannot be swapped later. The width
        // objects themselves are shared with the caller.
        _sectionSideWidths = new Dictionary<SectionPerspective, SectionSideWidths>
        {
            {SectionPerspective.Exterior, exteriorSectionSideWidths},
            {SectionPerspective.Interior, interiorSectionSideWidths},
        };
    }

    /// <summary>
    /// Gets the <see cref="SectionSideWidths"/> by the given perspective.
    /// </summary>
    /// <value>
    /// The <see cref="SectionSideWidths"/>.
    /// </value>
    /// <param name="sectionPerspective">The section perspective.</param>
    /// <returns>The widths.</returns>
    public SectionSideWidths this[SectionPerspective sectionPerspective] => _sectionSideWidths[sectionPerspective];

    /// <summary>
    /// Gets the side of this section.
    /// </summary>
    public byte Side { get; }

    /// <summary>
    /// Gets the type of the sash.
    /// </summary>
    public DatabaseSashType Sashtype { get; }

    /// <summary>
    /// Gets the filling.
    /// </summary>
    public Filling? Filling { get; }

    /// <summary>
    /// Gets the glass z.
    /// </summary>
    public float GlassZ { get; }

    /// <summary>
    /// Gets the maximum z.
    /// </summary>
    public float MaxZ { get; }

    /// <summary>
    /// Gets the minimum z.
    /// </summary>
    public float MinZ { get; }

    /// <summary>
    /// Gets the profile id.
    /// </summary>
    public int Profile { get; }

    /// <summary>
    /// Gets the rail.
    /// </summary>
    public int Rail { get; }

    /// <summary>
    /// Gets the restriction sets.
    /// </summary>
    public IReadOnlyList<RestrictionSet> RestrictionSet { get; }

    /// <summary>
    /// Gets the relations.
    /// </summary>
    public IReadOnlyDictionary<int, SectionRelation> Relations { get; }

    /// <summary>
    /// Defines whether zero offset has been set in this section.
    /// </summary>
    public bool HasZeroOffset => HasWidth(width => width.ZeroOffset);

    /// <summary>
    /// Defines whether base width has been set in this section.
    /// </summary>
    public bool HasBaseWidth => HasWidth(width => width.BaseWidth);

    /// <summary>
    /// Defines whether insertion width has been set in this section.
    /// </summary>
    public bool HasInsertionWidth => HasWidth(width => width.InsertionWidth);

    /// <summary>
    /// Defines whether dist width has been set in this section.
    /// </summary>
    public bool HasDistWidth => HasWidth(width => width.DistWidth);

    /// <summary>
    /// Defines whether sash width has been set in this section.
    /// </summary>
    public bool HasSashWidth => HasWidth(width => width.SashWidth);

    /// <summary>
    /// Defines whether glazing bead width has been set in this section.
    /// </summary>
    public bool HasGlazingBeadWidth => HasWidth(width => width.GlazingBeadWidth);

    /// <summary>
    /// A width counts as set when either perspective is non-zero. For example, exterior 0 and
    /// interior 12 still reports true.
    /// </summary>
    private bool HasWidth(Func<SectionSideWidths, float> widthProvider)
    {
        // The 1e-07 tolerance treats float noise from the database as zero. Negative values count
        // as set.
        var isExteriorWidthSet = !widthProvider(this[SectionPerspective.Exterior]).AlmostEqual(0, 1e-07f);
        var isInteriorWidthSet = !widthProvider(this[SectionPerspective.Interior]).AlmostEqual(0, 1e-07f);
        return isExteriorWidthSet || isInteriorWidthSet;
    }

    /// <summary>
    /// Gets the total width of this section from the minimum zero offset to the max width.
    /// </summary>
    /// <returns>The total width.</returns>
    public float GetTotalWidth()
    {
        // For example, exterior range -5..30 and interior range 0..40 give a combined range of
        // -5..40, so the total width is 45.
        var range = GetRange();
        return range.Maximum - range.Minimum;
    }

    /// <summary>
    /// Gets the total range of this section from minimum zero offset to maximum width.
    /// </summary>
    /// <returns>The range.</returns>
    public Range<float> GetRange()
    {
        // Each perspective's range starts at its own ZeroOffset. The combined range is the
        // smallest start and the largest end across both perspectives.
        var ranges = _sectionSideWidths.Select(sectionSideWidth => sectionSideWidth.Value.GetRange()).ToList();
        var minimum = ranges.Min(range => range.Minimum);
        var maximum = ranges.Max(range => range.Maximum);

        return new Range<float>(minimum, maximum);
    }

    /// <summary>
    /// Defines whether this <see cref="SectionSide"/> has a relation to the given id and the given side.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="side1">Is the requested relation on side 1?</param>
    /// <returns><c>true</c> if this relation is set, otherwise <c>false</c>.</returns>
    public bool RelationTo(int id, bool side1)
    {
        // An id without an entry means no relation at all, whichever side is asked.
        if (!Relations.TryGetValue(id, out var relation))
        {
            return false;
        }

        // Only the flag for the requested side matters. A relation set only on side 2 returns
        // false when side1 is true.
        return side1 && relation.Side1 || !side1 && relation.Side2;
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="string" /> that represents this instance.</returns>
    public override string ToString()
    {
        // A missing filling is shown as -1 so the text stays readable for sides without filling.
        return $"Side('{Side}') Filling('{Filling?.Id ?? -1}') Profile('{Profile}') SashType('{Sashtype}')";
    }
}
