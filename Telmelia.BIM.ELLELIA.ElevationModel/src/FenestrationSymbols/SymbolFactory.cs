/*
 * Builds the opening symbol drawn inside a sash contour. GenerateSymbolDescription first asks
 * GenerateTemplate for the line patterns, the handle-based and hinge-based polyline templates and
 * a stretch mode for the sash type. GenerateTransformations then turns the contour corners and
 * that mode into a scale and an offset. The Transform helpers map both templates through the
 * resulting matrix into new lists, so the SymbolPathFactory templates are only read. The two
 * geometries are stored under five views, with handle-based views sharing one object and
 * hinge-based views the other.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public static class SymbolFactory
{
    /// <summary>
    /// Chooses everything that depends only on the sash type. Every case assigns all five out
    /// values, and any value not listed reaches the default and throws ArgumentOutOfRangeException.
    /// The groups differ in whether the front is dashed and the back dotted, or the reverse.
    /// </summary>
    private static void GenerateTemplate(SashType sashType, out LogiKalLinePattern frontPattern, out LogiKalLinePattern backPattern, out IReadOnlyList<IReadOnlyList<Vector2>> pathTemplateHandleBased, out IReadOnlyList<IReadOnlyList<Vector2>> pathTemplateHingeBased, out SymbolStretch symbolStretch)
    {
        // Maps (x, y) to (1 - x, 1 - y). With System.Numerics row vectors the scale runs before
        // the translation, so (0.25, 0) becomes (-0.25, 0) and then (0.75, 1). A template in the
        // unit square is turned half a turn about its centre and stays in the square.
        var transform = Matrix3x2.CreateScale(-1, -1) * Matrix3x2.CreateTranslation(1, 1);

        switch (sashType)
        {
            // Both views get the same template object without the half-turn, and proportional
            // stretch keeps the symbol square inside the contour.
            case SashType.FixedSash:
            case SashType.FixedFillerSash:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.FixedCross;
                pathTemplateHingeBased = SymbolPathFactory.FixedCross;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.CounterSash:
                frontPattern = LogiKalLinePattern.Dot;
                backPattern = LogiKalLinePattern.Dash;
                pathTemplateHandleBased = SymbolPathFactory.FixedCross;
                pathTemplateHingeBased = SymbolPathFactory.FixedCross;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.TurnTiltRightSash:
            case SashType.TurnTiltRightFrameLeft:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.TurnTiltRight;
                // The hinge-based path is the handle-based template turned by the half-turn above,
                // computed anew on each call; anti-proportional stretch then fills the whole
                // contour.
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnTiltRight, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.TurnTiltLeftSash:
            case SashType.TurnTiltLeftFrameRight:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.TurnTiltLeft;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnTiltLeft, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.TopHungInwardSash:
                frontPattern = LogiKalLinePattern.Dot;
                backPattern = LogiKalLinePattern.Dash;
                pathTemplateHandleBased = SymbolPathFactory.TopHung;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TopHung, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.BottomHungInwardSash:
            case SashType.BottomHungOutwardSash:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.BottomHung;
                pathTemplateHingeBased = Transform(SymbolPathFactory.BottomHung, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.TurnLeftSash:
            case SashType.FrameTurnLeft:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.TurnRight;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnRight, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.FrameTurnRight:
            case SashType.TurnRightSash:
                frontPattern = LogiKalLinePattern.Dot;
                backPattern = LogiKalLinePattern.Dash;
                pathTemplateHandleBased = SymbolPathFactory.TurnRight;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnRight, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.TurnRightInwardSash:
            case SashType.TurnRightOutwardSash:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.TurnLeft;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnLeft, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            case SashType.TurnLeftInwardSash:
            case SashType.TurnLeftOutwardSash:
                frontPattern = LogiKalLinePattern.Dot;
                backPattern = LogiKalLinePattern.Dash;
                pathTemplateHandleBased = SymbolPathFactory.TurnLeft;
                pathTemplateHingeBased = Transform(SymbolPathFactory.TurnLeft, transform);
                symbolStretch = SymbolStretch.AntiProportional;
                break;
            // Sliding types use one path for both views and proportional stretch, like the fixed
            // types.
            case SashType.SlidingSashLeftInward:
            case SashType.SlidingSashLeftOutward:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.FixedCross;
                pathTemplateHingeBased = SymbolPathFactory.FixedCross;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.SlidingSashLeftSlideInward:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.OpenLeftSlide;
                pathTemplateHingeBased = SymbolPathFactory.OpenLeftSlide;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.SlidingSashLeftSlideOutward:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.OpenRightSlide;
                pathTemplateHingeBased = SymbolPathFactory.OpenRightSlide;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.SlidingSashLeftLiftInward:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.OpenLeftLiftAndSlide;
                pathTemplateHingeBased = SymbolPathFactory.OpenLeftLiftAndSlide;
                symbolStretch = SymbolStretch.Proportional;
                break;
            case SashType.SlidingSashLeftLiftSlideInward:
                frontPattern = LogiKalLinePattern.Dash;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.OpenRightLiftAndSlide;
                pathTemplateHingeBased = SymbolPathFactory.OpenRightLiftAndSlide;
                symbolStretch = SymbolStretch.Proportional;
                break;
            // Types without a symbol get the empty template, dotted lines on both sides and
            // proportional stretch, so the later steps run unchanged on an empty path.
            case SashType.Undefined:
            case SashType.Fixed or SashType.Tilt or SashType.Oneleaved or SashType.Leaf: // no code in the catalogue
            case SashType.FormPanel:
            case SashType.Abstract:
                frontPattern = LogiKalLinePattern.Dot;
                backPattern = LogiKalLinePattern.Dot;
                pathTemplateHandleBased = SymbolPathFactory.Empty;
                pathTemplateHingeBased = SymbolPathFactory.Empty;
                symbolStretch = SymbolStretch.Proportional;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(sashType), sashType, null);
        }
    }

    /// <summary>
    /// Turns a stretch mode and the contour's bounding corners into a scale (delta) and an offset
    /// (origin) for templates laid out in the unit square. Proportional mode fits the largest
    /// square and centres it on the longer axis. Anti-proportional mode uses the full box, so the
    /// template is stretched unevenly.
    /// </summary>
    private static void GenerateTransformations(SymbolStretch symbolStretch, Vector2 contourMin, Vector2 contourMax, out Vector2 origin, out Vector2 delta)
    {
        switch (symbolStretch)
        {
            case SymbolStretch.Proportional:
                var size = contourMax - contourMin;
                // Example: min (0, 0) and max (200, 100) give size (200, 100), so origin is (50,
                // 0) and delta is (100, 100), a 100-unit square centred horizontally. Equal sides
                // fall to the branch below with an offset of zero.
                if (size.X > size.Y)
                {
                    origin = new Vector2(contourMin.X + ((size.X - size.Y) / 2), contourMin.Y);
                    delta = new Vector2(size.Y);
                    break;
                }

                origin = new Vector2(contourMin.X, contourMin.Y + ((size.Y - size.X) / 2));
                delta = new Vector2(size.X);
                break;

            case SymbolStretch.AntiProportional:
                origin = contourMin;
                // A contour from (0, 0) to (200, 100) gives delta (200, 100), so the unit square
                // maps onto the whole contour.
                delta = contourMax - contourMin;
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(symbolStretch), symbolStretch, null);
        }
    }

    /// <summary>
    /// contourMin and contourMax bound the area the symbol fills. An unknown sash type throws
    /// before any geometry is built.
    /// </summary>
    public static SymbolDescription GenerateSymbolDescription(Vector2 contourMin, Vector2 contourMax, SashType sashType)
    {
        GenerateTemplate(sashType, out var frontPattern, out var backPattern, out var pathTemplateHandleBased, out var pathTemplateHingeBased, out var symbolStretch);

        GenerateTransformations(symbolStretch, contourMin, contourMax, out var resultOrigin, out var resultDelta);
        // Multiplying in this order turns each point p into p * delta + origin. With the
        // proportional example above, template point (0, 0) lands at (50, 0) and (1, 1) at (150,
        // 100).
        var matrix = Matrix3x2.Identity * Matrix3x2.CreateScale(resultDelta) * Matrix3x2.CreateTranslation(resultOrigin);

        // Both geometries share the same patterns and differ only in their path template.
        var handleBased = new SymbolGeometry(frontPattern, backPattern, Transform(pathTemplateHandleBased, matrix));
        var hingeBased = new SymbolGeometry(frontPattern, backPattern, Transform(pathTemplateHingeBased, matrix));

        // The five views reuse two objects: both handle-based views refer to handleBased, and all
        // three hinge-based views refer to hingeBased.
        return new SymbolDescription(sashType,
            new Dictionary<SymbolView, SymbolGeometry>
            {
                { SymbolView.HandleBasedEurope, handleBased },
                { SymbolView.HingeBasedUk, hingeBased },
                { SymbolView.HandleBasedUsa, handleBased },
                { SymbolView.HingeBasedUsa, hingeBased },
                { SymbolView.HingeBasedAustralia, hingeBased },
            }
        );
    }

    /// <summary>
    /// Returns new lists built eagerly by ToList, leaving the source polylines untouched; an empty
    /// path gives an empty list.
    /// </summary>
    private static IReadOnlyList<IReadOnlyList<Vector2>> Transform(IReadOnlyList<IReadOnlyList<Vector2>> path, Matrix3x2 matrix)
    {
        return path.Select(item => Transform(item, matrix)).ToList();
    }

    /// <summary>
    /// Applies the matrix to each point, keeping the count and order of points.
    /// </summary>
    private static IReadOnlyList<Vector2> Transform(IReadOnlyList<Vector2> path, Matrix3x2 matrix)
    {
        return path.Select(location => Vector2.Transform(location, matrix)).ToList();
    }
}
