/*
 * Computes the union of render elements' bounding boxes. WindowElements first keeps only filling,
 * profile and profile-distance elements, then delegates to Complete.
 */
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public static class RenderElementBoundingBoxCalculator
{
    public static Rectangle2 WindowElements(IEnumerable<RenderElement> renderElements)
    {
        return Complete(renderElements.Where(renderElement =>
                renderElement is FillingRenderElement ||
                renderElement is ProfileRenderElement ||
                renderElement is ProfileDistanceRenderElement
        ));
    }

    public static Rectangle2 Complete(IEnumerable<RenderElement> renderElements)
    {
        if (renderElements == null)
            throw new ArgumentNullException(nameof(renderElements));

        // DefaultIfEmpty supplies Rectangle2.Empty for an empty input, so the seedless Aggregate
        // never sees an empty sequence. An empty result then reaches the IsEmpty check and throws.
        var result = renderElements
            .Select(elevationElement => elevationElement.BoundingBox()).DefaultIfEmpty(Rectangle2.Empty)
            .Aggregate(Rectangle2.Union);
        if (result.IsEmpty)
            throw new Exception("Unable to calculate bounding box of 'renderElements'.");
        return result;
    }
}
