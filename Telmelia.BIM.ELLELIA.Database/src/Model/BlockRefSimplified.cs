/*
 * Pairs a block reference with the simplification level it belongs to. The reference is required,
 * and the level is stored as given.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class BlockRefSimplified
{
    public LogiKalSimplificationLevel SimplificationLevel { get; }
    public BlockRef BlockRef { get; }

    public BlockRefSimplified(LogiKalSimplificationLevel simplificationLevel, BlockRef blockRef)
    {
        SimplificationLevel = simplificationLevel;
        this.BlockRef = blockRef ?? throw new ArgumentNullException(nameof(blockRef));
    }
}
