/*
 * Immutable pairing of a depth span with a 2D contour held as a list of points; the constructor
 * rejects null for either argument but accepts an empty list.
 */
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Exchange.PolygonTools;

public sealed class PolygonContour
{
    public PolygonContour(DepthSpan depthSpan, IReadOnlyList<Vector2> contour)
    {
        DepthSpan = depthSpan ?? throw new ArgumentNullException(nameof(depthSpan));
        Contour = contour ?? throw new ArgumentNullException(nameof(contour));
    }

    public DepthSpan DepthSpan { get; }
    public IReadOnlyList<Vector2> Contour { get; }
}
