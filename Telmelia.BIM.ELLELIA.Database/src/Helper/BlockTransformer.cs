/*
 * Builds a lookup from each block reference to a transformed copy of the block it points to. The
 * block is fetched through the data accessor by the reference's block id and cloned with the
 * reference.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class BlockTransformer
    {
        public static IReadOnlyDictionary<BlockRef, Block> GetBlocksTransformed(IDataAccessor dataAccessor, IEnumerable<BlockRef> blockRefs)
        {
            if (dataAccessor == null)
            {
                throw new ArgumentNullException(nameof(dataAccessor));
            }
            if (blockRefs == null)
            {
                throw new ArgumentNullException(nameof(blockRefs));
            }

            // Keys are compared by DatabaseItemEqualityComparer, so Add throws ArgumentException
            // when two references count as equal under it.
            Dictionary<BlockRef, Block> transformedBlocks = new Dictionary<BlockRef, Block>(new DatabaseItemEqualityComparer());
            foreach (BlockRef blockRef in blockRefs)
            {
                Block block = dataAccessor
                    .GetBlockBy(blockRef.BlockId)
                    .CloneTransformed(blockRef);
                transformedBlocks.Add(blockRef, block);
            }

            return transformedBlocks;
        }
    }
}
