/*
 * Builds the SectionGeometry for one section, side, usage and optional perspective. It reads the
 * block references that match the usage and side and resolves each block through the data
 * accessor. When a perspective is requested, it keeps blocks by comparing each block's vertical
 * centre with the glass axis. Finally it shifts X so that the side's vertical axis lies at 0, and
 * mirrors X when requested. The same transform is applied to the contours, to the rectangle blocks
 * generated from them, and to the simplified blocks of every level. The geometry key comes from
 * GenerateGeometryKey, the same key the cache uses.
 */
using System.Numerics;

using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Database.Helper;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public sealed class SectionGeometryProvider : ISectionGeometryProvider, IUniqueIdentifiable
{
    public SectionGeometryProvider(Guid uniqueIdentifier, IDataAccessor dataAccessor)
    {
        UniqueIdentifier = uniqueIdentifier;
        _dataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));
    }

    public Guid UniqueIdentifier { get; }

    public SectionGeometry ProvideSectionGeometry(Section section, bool mirrored, ProfileUsageType profileUsageType, int sectionSide, SectionPerspective? sectionPerspectiveFilter)
    {
        if (section is null)
            throw new ArgumentNullException(nameof(section));

        // The axis times the side's scale gives its signed X position. For a side-1 axis of 37
        // this is -37, and the translation then adds 37. For side 0 no shift is made.
        var geometryCenterXRaw = 0f;
        if (sectionSide != 0)
        {
            var generator = new SectionGeometryAxisGenerator(section.Side(sectionSide));
            var scale = generator.AxisVerticalScale();
            geometryCenterXRaw = generator.AxisVertical(profileUsageType, sectionPerspectiveFilter) * scale;
        }

        var mirror = Matrix3x2.CreateScale(mirrored ? -1 : 1, 1f);
        var translate = Matrix3x2.CreateTranslation(-geometryCenterXRaw, 0f);

        // System.Numerics uses row vectors, so translate * mirror shifts first and mirrors second:
        // x becomes (x - center) * ±1.
        var globalTransform = translate * mirror;

        var blocks = ProvideSection(section, profileUsageType, sectionSide);

        // Filtering runs before the transform because it compares block Y values with the
        // untransformed GlassZ.
        var blocksFiltered = FilterBlocksBySectionPerspective(section, profileUsageType, sectionSide, blocks, sectionPerspectiveFilter);

        var geometryKey = SectionGeometryUtilities.GenerateGeometryKey(section, mirrored, profileUsageType, sectionSide, sectionPerspectiveFilter);

        var sectionBlocks = blocksFiltered
            .Select(block => block.CloneTransformed(globalTransform))
            .ToList();

        // The untransformed contours feed ProvideSectionGenerated, whose blocks are transformed
        // afterwards. Passing the transformed ones there would apply globalTransform twice.
        var contours = new Dictionary<SectionPerspective, SectionContour>();
        var contoursTransformed = new Dictionary<SectionPerspective, SectionContour>();
        var contoursGenerated = SectionContourGenerator.GenerateContours(section, profileUsageType, sectionSide);
        foreach (var contour in contoursGenerated)
        {
            // With a filter, only the contour of that perspective is kept.
            if (sectionPerspectiveFilter.HasValue && contour.Key != sectionPerspectiveFilter.Value)
                continue;
            contours.Add(contour.Key, contour.Value);
            contoursTransformed.Add(contour.Key, contour.Value.CloneTransformed(globalTransform));
        }

        var blocksGenerated = ProvideSectionGenerated(geometryKey, contours);

        var sectionBlocksGenerated = FilterBlocksBySectionPerspective(section, profileUsageType, sectionSide, blocksGenerated, sectionPerspectiveFilter)
            .Select(block => block.CloneTransformed(globalTransform))
            .ToList();

        var sectionBlocksSimplified = new Dictionary<LogiKalSimplificationLevel, IReadOnlyList<Block>>();
        // One entry is made for every level from High to None, even when it is empty.
        // (LogiKal's levels: High is Five, the most simplified; None is Original.)
        foreach (var level in EnumIterator.Iterate(LogiKalSimplificationLevel.Five, LogiKalSimplificationLevel.Original))
        {
            // A missing level falls back to the nearest stored level toward Original, or to an
            // empty list.
            var blocksSimplified = ProvideSectionSimplified(section, level, profileUsageType, sectionSide);
            var blocksSimplifiedFiltered = FilterBlocksBySectionPerspective(section, profileUsageType, sectionSide, blocksSimplified, sectionPerspectiveFilter)
                .Select(block => block.CloneTransformed(globalTransform))
                .ToList();
            sectionBlocksSimplified.Add(level, blocksSimplifiedFiltered);
        }

        return new SectionGeometry(geometryKey, sectionBlocks, sectionBlocksGenerated, sectionBlocksSimplified, contoursTransformed);
    }

    private IReadOnlyList<Block> ProvideSection(Section section, ProfileUsageType profileUsageType, int sectionSide)
    {
        return ReadBlocks(section.BlockRefs, profileUsageType, sectionSide);
    }

    private IReadOnlyList<Block> ProvideSectionSimplified(Section section, LogiKalSimplificationLevel simplificationLevelRequested, ProfileUsageType profileUsageType, int sectionSide)
    {
        // The first stored level, counting from the requested one toward Original, wins. Levels
        // more simplified than the one requested are never used.
        foreach (var simplificationLevelIterated in EnumIterator.Iterate(simplificationLevelRequested, LogiKalSimplificationLevel.Original))
        {
            if (section.BlockRefsSimplified.TryGetValue(simplificationLevelIterated, out var blockRefs))
                return ReadBlocks(blockRefs, profileUsageType, sectionSide);
        }

        // Just fall back to an empty list
        return Array.Empty<Block>();
    }

    /// <summary>
    /// All contour rectangles go into a single block that carries the geometry key as both of its
    /// names and UnknownId as its id. No contours means no block.
    /// </summary>
    private IReadOnlyList<Block> ProvideSectionGenerated(string geometryKey, IReadOnlyDictionary<SectionPerspective, SectionContour> sectionContours)
    {
        // When there is a contour, add a rectangle.

        var polygons = sectionContours.Values.Select(contour => contour.CreateRectanglePolygon()).ToList();
        if (polygons.Count == 0)
            return Array.Empty<Block>();

        return new[] { new Block(Block.UnknownId, geometryKey, geometryKey, polygons) };
    }

    /// <summary>
    /// Only references whose usage and side both match are read. Each block is looked up by id and
    /// placed with its reference's transform.
    /// </summary>
    private IReadOnlyList<Block> ReadBlocks(IReadOnlyList<BlockRef> blockRefs, ProfileUsageType profileUsageType, int sectionSide)
    {
        return blockRefs
            .Where(blockRef => blockRef.ProfileUsageType == profileUsageType
                && blockRef.Side == sectionSide
            )
            .Select(blockRef => _dataAccessor.GetBlockBy(blockRef.BlockId).CloneTransformed(blockRef))
            .ToList();
    }

    private static IReadOnlyList<Block> FilterBlocksBySectionPerspective(Section section, ProfileUsageType profileUsageType,
        int sectionSide, IReadOnlyList<Block> blocks, SectionPerspective? sectionPerspectiveFilter)
    {
        // With no filter, or no side object, the blocks pass through unchanged.
        if (sectionPerspectiveFilter is not { } incomingFilter)
            return blocks;

        var sectionSideObj = section.Side(sectionSide);
        if (sectionSideObj is null)
            return blocks;

        var axisGenerator = new SectionGeometryAxisGenerator(sectionSideObj);
        // For GlazingBeads this is the side's GlassZ; AxisHorizontal throws for any other usage.
        var actualCenter = axisGenerator.AxisHorizontal(profileUsageType);

        List<Block>? result = null;
        Rectangle2 calculatedBoundings = default;
        foreach (var block in blocks)
        {
            // A block whose bounds cannot be computed is never selected.
            if (block.Elements.TryCalculateBoundings(out calculatedBoundings))
            {
                // Top keeps blocks whose vertical centre lies above the axis, and Bottom keeps
                // those below it. A centre exactly on the axis matches neither. With GlassZ 30, a
                // centre of 50 goes to Top and a centre of 10 goes to Bottom.
                var containsTop = actualCenter < (calculatedBoundings.P0.Y + calculatedBoundings.P1.Y) / 2 && incomingFilter == SectionPerspective.Top;
                var containsBottom = actualCenter > (calculatedBoundings.P0.Y + calculatedBoundings.P1.Y) / 2 && incomingFilter == SectionPerspective.Bottom;
                if (containsTop || containsBottom)
                {
                    result ??= new List<Block>();
                    result.Add(block);
                }
            }
        }

        // When no block matches, the unfiltered list is returned instead of an empty one.
        return result ?? blocks;
    }

    private readonly IDataAccessor _dataAccessor;
}
