/*
 * Merges the bounding boxes of many block elements into one. Each element reports its own
 * extremes; elements that report none are skipped. The result is the componentwise minimum of all
 * minima and the componentwise maximum of all maxima.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class BlockElementExtensions
    {
        public static bool TryGetExtremeValues(this IEnumerable<BlockElement> blockElements, out Vector2 min, out Vector2 max)
        {
            if (blockElements == null)
            {
                throw new ArgumentNullException(nameof(blockElements));
            }
            List<Vector2> supportedMinPoints = new List<Vector2>();
            List<Vector2> supportedMaxPoints = new List<Vector2>();
            foreach (BlockElement blockElement in blockElements)
            {
                // Elements whose own lookup fails add nothing, so a collection made only of such
                // elements counts as empty.
                if (!blockElement.TryGetExtremeValues(out var blockElementMinPoint, out var blockElementMaxPoint))
                {
                    continue;
                }
                supportedMinPoints.Add(blockElementMinPoint);
                supportedMaxPoints.Add(blockElementMaxPoint);
            }
            if (supportedMinPoints.Count == 0 || supportedMaxPoints.Count == 0)
            {
                // With nothing to merge, min starts at MaxValue and max at MinValue, so merging
                // them with any real box yields that box.
                min = new Vector2(float.MaxValue, float.MaxValue);
                max = new Vector2(float.MinValue, float.MinValue);
                return false;
            }
            // Aggregate works componentwise: minima (1,5) and (3,2) give (1,2), a corner that need
            // not belong to any element.
            min = supportedMinPoints.Aggregate(Vector2.Min);
            max = supportedMaxPoints.Aggregate(Vector2.Max);
            return true;
        }
    }
}
