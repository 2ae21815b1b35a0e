/*
 * Orders DepthSpan values by their depth for one fixed perspective. The order is ascending for
 * Exterior and descending for Interior, so with the predefined spans, those farther from zero sort
 * later under both perspectives.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class DepthSpanComparer : IComparer<DepthSpan>
{
    private readonly SectionPerspective _perspective;

    public DepthSpanComparer(SectionPerspective perspective)
    {
        _perspective = perspective;
    }

    public int Compare(DepthSpan x, DepthSpan y)
    {
        if (x == null) throw new ArgumentNullException(nameof(x));
        if (y == null) throw new ArgumentNullException(nameof(y));

        var xDepth = x.GetDepth(_perspective);
        var yDepth = y.GetDepth(_perspective);

        // Example with Interior: comparing -110000 against -200000 gives a positive CompareTo
        // result, and multiplying by -1 makes it negative, so the -110000 span sorts first.
        return xDepth.CompareTo(yDepth) * GetOrientationModifier();
    }

    private int GetOrientationModifier()
    {
        return _perspective switch
        {
            SectionPerspective.Exterior => 1, // Inverted Painter's Algorithm
            SectionPerspective.Interior => -1, // Painter's Algorithm
            _ => throw new ArgumentOutOfRangeException(nameof(_perspective), _perspective, null)
        };
    }
}
