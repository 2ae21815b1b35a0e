/*
 * Supplies fixed opening-symbol shapes as lists of point sequences whose points lie in the unit
 * square from (0, 0) to (1, 1); a symbol can consist of several sequences. Every property is
 * expression-bodied, so each read builds new arrays, and a caller that casts a result back to an
 * array and edits it changes only its own copy.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public static class SymbolPathFactory
{
    #region Fields

    /// <summary>
    /// Holds one contour with no points, not zero contours, so its Count is 1.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> Empty => new IReadOnlyList<Vector2>[]
    {
        Array.Empty<Vector2>()
    };

    /// <summary>
    /// Closed square: five points, the last repeating the first, running around the unit square's
    /// corners.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> Bounds => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (1f, 0f),
            new (0f, 0f),
            new (0f, 1f),
            new (1f, 1f),
            new (1f, 0f)
        }
    };

    /// <summary>
    /// Apex at (0.5, 1) with both ends on the y = 0 edge; TopHung mirrors it vertically with the
    /// apex at (0.5, 0).
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> BottomHung => new IReadOnlyList<Vector2>[]
     {
        new Vector2[]
        {
            new (1f, 0f),
            new (0.5f, 1f),
            new (0f, 0f)
        }
     };

    public static IReadOnlyList<IReadOnlyList<Vector2>> TopHung => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (1f, 1f),
            new (0.5f, 0f),
            new (0f, 1f),
        }
    };

    /// <summary>
    /// Apex on the x = 1 edge at (1, 0.5), ends on the x = 0 edge; TurnRight mirrors it
    /// horizontally.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> TurnLeft => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0f, 1f),
            new (1f, 0.5f),
            new (0f, 0f),
        }
    };

    public static IReadOnlyList<IReadOnlyList<Vector2>> TurnRight => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (1f, 1f),
            new (0f, 0.5f),
            new (1f, 0f),
        }
    };

    /// <summary>
    /// Four separate segments, each starting at the centre and running 0.25 outward, forming a plus
    /// sign from 0.25 to 0.75 on both axes.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> FixedCross => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0.5f, 0.5f),
            new (0.5f, 0.75f)
        },
        new Vector2[]
        {
            new (0.5f, 0.5f),
            new (0.5f, 0.25f)
        },
        new Vector2[]
        {
            new (0.5f, 0.5f),
            new (0.25f, 0.5f)
        },
        new Vector2[]
        {
            new (0.5f, 0.5f),
            new (0.75f, 0.5f)
        }
    };

    /// <summary>
    /// One sequence: TurnRight's three points, then from its last point (1, 0) on through
    /// BottomHung's apex (0.5, 1) to (0, 0), so the two shapes share a vertex.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> TurnTiltRight => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (1f, 1f),
            new (0f, 0.5f),
            new (1f, 0f),
            new (0.5f, 1f),
            new (0f, 0f)
        }
    };

    /// <summary>
    /// BottomHung's three points, then from (0, 0) through (1, 0.5) to (0, 1), which is TurnLeft
    /// traversed backwards, joined at (0, 0).
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> TurnTiltLeft => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (1f, 0f),
            new (0.5f, 1f),
            new (0f, 0f),
            new (1f, 0.5f),
            new (0f, 1f)
        }
    };

    /// <summary>
    /// A shaft from x 0.8 to 0.2 at y 0.5, plus a separate arrowhead whose tip is the shaft's end
    /// at (0.2, 0.5); OpenRightSlide mirrors it with the tip at (0.8, 0.5).
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> OpenLeftSlide => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0.8f, 0.5f),
            new (0.2f, 0.5f)
        },
        new Vector2[]
        {
            new (0.3f, 0.6f),
            new (0.2f, 0.5f),
            new (0.3f, 0.4f),
        }
    };

    public static IReadOnlyList<IReadOnlyList<Vector2>> OpenRightSlide => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0.2f, 0.5f),
            new (0.8f, 0.5f)
        },
        new Vector2[]
        {
            new (0.7f, 0.6f),
            new (0.8f, 0.5f),
            new (0.7f, 0.4f),
        }
    };

    /// <summary>
    /// Same arrowhead as OpenLeftSlide, but the shaft starts with a leg from (0.8, 0.3) up to y 0.5
    /// before running toward x 0.2; OpenRightLiftAndSlide mirrors this with the leg at x 0.2.
    /// </summary>
    public static IReadOnlyList<IReadOnlyList<Vector2>> OpenLeftLiftAndSlide => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0.8f, 0.3f),
            new (0.8f, 0.5f),
            new (0.2f, 0.5f)
        },
        new Vector2[]
        {
            new (0.3f, 0.6f),
            new (0.2f, 0.5f),
            new (0.3f, 0.4f),
        }
    };

    public static IReadOnlyList<IReadOnlyList<Vector2>> OpenRightLiftAndSlide => new IReadOnlyList<Vector2>[]
    {
        new Vector2[]
        {
            new (0.2f, 0.3f),
            new (0.2f, 0.5f),
            new (0.8f, 0.5f)
        },
        new Vector2[]
        {
            new (0.7f, 0.6f),
            new (0.8f, 0.5f),
            new (0.7f, 0.4f),
        }
    };

    #endregion
}
