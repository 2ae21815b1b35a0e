/*
 * Holds one side's section blocks with their Z range and depth. CreateEmpty gives no blocks and
 * all-zero values, and IsValid reports that as invalid.
 */
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public sealed class WallSectionProfile
{
    public IReadOnlyList<BlockElement> Blocks { get; }

    /// <summary>
    /// Samllest SkDepthOfComponent
    /// </summary>
    public float MinZ { get; }

    /// <summary>
    /// Largest SkDepthOfComponent
    /// </summary>
    public float MaxZ { get; }

    public float Depth { get; }

    public WallSectionProfile(IReadOnlyList<BlockElement> blocks, float minZ, float maxZ, float depth)
    {
        Blocks = blocks ?? throw new ArgumentNullException(nameof(blocks));
        MinZ = minZ;
        MaxZ = maxZ;
        Depth = depth;
    }

    public static WallSectionProfile CreateEmpty()
    {
        return new WallSectionProfile([], 0, 0, 0);
    }

    /// <summary>
    /// Only the block count is checked; the Z range and depth play no part.
    /// </summary>
    public bool IsValid()
    {
        return Blocks.Count > 0;
    }
}
