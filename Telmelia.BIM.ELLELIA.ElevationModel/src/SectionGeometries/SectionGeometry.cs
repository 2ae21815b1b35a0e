/*
 * An immutable result of one section-geometry request. It holds the geometry key, the blocks read
 * from the database, rectangle blocks generated from the contours, simplified blocks for each
 * simplification level, and the contours themselves. The constructor throws on any null argument
 * but accepts empty collections.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public sealed class SectionGeometry
{
    public SectionGeometry(string geometryKey, IReadOnlyList<Block> sectionBlocks, IReadOnlyList<Block> sectionBlocksGenerated, IReadOnlyDictionary<LogiKalSimplificationLevel, IReadOnlyList<Block>> sectionBlocksSimplified, IReadOnlyDictionary<SectionPerspective, SectionContour> sectionContours)
    {
        GeometryKey = geometryKey ?? throw new ArgumentNullException(nameof(geometryKey));
        SectionBlocks = sectionBlocks ?? throw new ArgumentNullException(nameof(sectionBlocks));
        SectionBlocksGenerated = sectionBlocksGenerated ?? throw new ArgumentNullException(nameof(sectionBlocksGenerated));
        SectionBlocksSimplified = sectionBlocksSimplified ?? throw new ArgumentNullException(nameof(sectionBlocksSimplified));
        SectionContours = sectionContours ?? throw new ArgumentNullException(nameof(sectionContours));
    }

    public string GeometryKey { get; }

    public IReadOnlyList<Block> SectionBlocks { get; }
    public IReadOnlyList<Block> SectionBlocksGenerated { get; }
    public IReadOnlyDictionary<LogiKalSimplificationLevel, IReadOnlyList<Block>> SectionBlocksSimplified { get; }
    public IReadOnlyDictionary<SectionPerspective, SectionContour> SectionContours { get; }

    /// <summary>
    /// Empty is one shared instance with an empty key and empty collections, so IsValid returns
    /// false for it.
    /// </summary>
    public static SectionGeometry Empty { get; } = new(string.Empty, Array.Empty<Block>(), Array.Empty<Block>(), new Dictionary<LogiKalSimplificationLevel, IReadOnlyList<Block>>(), new Dictionary<SectionPerspective, SectionContour>());

    public bool IsValid()
    {
        // Only the database blocks decide validity. A geometry that has only generated or
        // simplified blocks still counts as invalid.
        return SectionBlocks.Count != 0;
    }
}
