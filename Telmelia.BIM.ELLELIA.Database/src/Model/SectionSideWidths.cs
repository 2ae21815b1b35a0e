using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Defines the used width inside a <see cref="SectionSide"/>.
/// </summary>
public sealed class SectionSideWidths
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SectionSideWidths" /> class.
    /// </summary>
    /// <param name="zeroOffset">The zero offset.</param>
    /// <param name="baseWidth">The base width.</param>
    /// <param name="insertionWidth">Width of the insertion.</param>
    /// <param name="distWidth">The distance width.</param>
    /// <param name="sashWidth">The sash width.</param>
    /// <param name="glazingBeadWidth">Width of the glazing bead.</param>
    public SectionSideWidths(
        float zeroOffset,
        float baseWidth,
        float insertionWidth,
        float distWidth,
        float sashWidth,
        float glazingBeadWidth)
    {
        ZeroOffset = zeroOffset;
        BaseWidth = baseWidth;
        InsertionWidth = insertionWidth;
        DistWidth = distWidth;
        SashWidth = sashWidth;
        GlazingBeadWidth = glazingBeadWidth;
    }

    /// <summary>
    /// Gets the zero offset.
    /// </summary>
    public float ZeroOffset { get; }

    /// <summary>
    /// Gets the base width.
    /// </summary>
    public float BaseWidth { get; }

    /// <summary>
    /// Gets the width of the insertion.
    /// </summary>
    public float InsertionWidth { get; }

    /// <summary>
    /// Gets the distance width.
    /// </summary>
    public float DistWidth { get; }

    /// <summary>
    /// Gets the sash width.
    /// </summary>
    public float SashWidth { get; }

    /// <summary>
    /// Gets the width of the glazing bead.
    /// </summary>
    public float GlazingBeadWidth { get; }

    /// <summary>
    /// Gets the total width of this section from <see cref="ZeroOffset"/> to the max width.
    /// </summary>
    /// <returns>The total width.</returns>
    public float GetTotalWidth()
    {
        // This is the same as the width sum, because the range always starts at ZeroOffset.
        var range = GetRange();
        return range.Maximum - range.Minimum;
    }

    /// <summary>
    /// Gets the total range of this section from minimum zero offset to maximum width.
    /// </summary>
    /// <returns>The range.</returns>
    public Range<float> GetRange()
    {
        // The end is ZeroOffset plus all five widths. For example, an offset of 10 with widths 5,
        // 3, 0, 0 and 2 gives the range 10..20. Negative widths would shrink the end without
        // reordering the range.
        return new Range<float>(
            ZeroOffset,
            ZeroOffset + BaseWidth + InsertionWidth + DistWidth + SashWidth + GlazingBeadWidth);
    }
}
