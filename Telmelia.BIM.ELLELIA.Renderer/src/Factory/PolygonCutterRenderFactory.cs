/*
 * Produces debug render elements that show the clip rectangles PolygonCutter would subtract for
 * each cut plane, without cutting anything. Each rectangle becomes a semi-transparent
 * PolygonCutterRenderElement on the debug depth span, linked to the given grid elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Renderer.Factory;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public static class PolygonCutterRenderFactory
{
    public static IEnumerable<RenderElement> CreateRenderElements(IReadOnlyCollection<IReadableGridElement> affectedData, IReadOnlyList<Plane> cutPlanes, IReadOnlyList<Vector2> polygon, bool invertVerticalAxis)
    {
        if (affectedData == null)
            throw new ArgumentNullException(nameof(affectedData));

        if (cutPlanes == null)
            throw new ArgumentNullException(nameof(cutPlanes));

        if (polygon == null)
            throw new ArgumentNullException(nameof(polygon));

        // The cutter is created anew on each enumeration, so it always uses the default offset of
        // 10. Because the method is an iterator, its null checks also run only when enumeration
        // starts.
        PolygonCutter polygonCutter = new();
        foreach (Plane clipPlane in cutPlanes)
        {
            IReadOnlyList<Vector2> clipPolygon = polygonCutter.CreateClipPolygon(polygon, clipPlane);

            yield return CreateRenderElement(affectedData, clipPolygon, invertVerticalAxis);
        }
    }

    public static RenderElement CreateRenderElement(IReadOnlyCollection<IReadableGridElement> affectedData, IReadOnlyList<Vector2> clipPolygon, bool invertVerticalAxis)
    {
        if (affectedData == null)
            throw new ArgumentNullException(nameof(affectedData));

        if (clipPolygon == null)
            throw new ArgumentNullException(nameof(clipPolygon));

        // Mirroring is left to the caller's flag, so the same clip polygon can be shown in either
        // view.
        IReadOnlyList<Vector2> gridPolygon = invertVerticalAxis
            ? GeometricalFunctions.MirrorAlongYAxis(clipPolygon)
            : clipPolygon;

        // An alpha of 100 out of 255 keeps the overlay see-through. The RGB part comes from
        // RandomColorProvider.CreateRgb on every call.
        Color color = Color.FromArgb(100, RandomColorProvider.CreateRgb());
        PolygonCutterRenderElement renderElement = new PolygonCutterRenderElement(RenderElements.DepthSpan.DebugDepthSpan, gridPolygon, color);
        renderElement.LinkedData.AddRange(affectedData);
        return renderElement;
    }
}
