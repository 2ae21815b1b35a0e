/*
 * Computes one bounding box over every element of every block. It flattens the blocks' element
 * lists and delegates to the element-level merge, which also decides the empty case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class BlockExtensions
    {
        public static bool TryGetExtremeValues(this IEnumerable<Block> blocks, out Vector2 min, out Vector2 max)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }
            return blocks.SelectMany(block => block.Elements).TryGetExtremeValues(out min, out max);
        }
    }
}
