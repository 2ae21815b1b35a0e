/*
 * Computes the axis-aligned 2D box that encloses a set of block elements, or every element across
 * a set of blocks. The throwing CalculateBoundings overloads delegate to the Try variants. The
 * block overload flattens each block's elements and reuses the element overload, which skips
 * elements that report no extreme values and unions the boxes of the rest.
 */
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Database.Helper;

public static class BoundingBoxExtensions {

    public static Rectangle2 CalculateBoundings(this IEnumerable<BlockElement> elements) {
        if (!elements.TryCalculateBoundings(out Rectangle2 bounding))
            throw new Exception("Unable to calculate boundingbox");
        return bounding;
    }

    public static bool TryCalculateBoundings(this IEnumerable<BlockElement> elements, out Rectangle2 bounding) {
        if (elements is null)
            throw new ArgumentNullException(nameof(elements));

        List<Rectangle2> boundingBoxes = new();
        foreach (BlockElement blockElement in elements) {
            if (blockElement.TryGetExtremeValues(out var min, out var max)) {
                boundingBoxes.Add(new(min, max));
            }
        }
        // When no element yields extremes, including an empty sequence, the out value is
        // Rectangle2.Empty and false is returned, so CalculateBoundings throws.
        if (boundingBoxes.Count == 0) {
            bounding = Rectangle2.Empty;
            return false;
        }
        // Aggregate without a seed starts from the first box, so Empty's zero point is never
        // folded in; e.g. (0,0)-(1,1) and (2,-1)-(3,0) give (0,-1)-(3,1).
        bounding = boundingBoxes.Aggregate(Rectangle2.Union);
        return true;
    }

    public static Rectangle2 CalculateBoundings(this IEnumerable<Block> blocks) {
        if (!blocks.TryCalculateBoundings(out Rectangle2 bounding))
            throw new Exception("Unable to calculate boundingbox");
        return bounding;
    }

    public static bool TryCalculateBoundings(this IEnumerable<Block> blocks, out Rectangle2 bounding) {
        if (blocks is null)
            throw new ArgumentNullException(nameof(blocks));

        // All blocks' elements form one lazy sequence, so the elements are read only while the
        // element overload iterates.
        return blocks.SelectMany(block => block.Elements).TryCalculateBoundings(out bounding);
    }

}
