/*
 * Draws one cross-section line as a main polyline plus start and end marker polylines, all with
 * the default stroke color and width. The constructor computes a separate box for each point list
 * and converts both line patterns into canvas dash values, so Draw only issues three DrawLines
 * calls. Only the main line's dash values are scaled, while the markers use theirs unchanged. The
 * element's overall bounding box covers all three point lists together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class CrossSectionLineRenderElement : RenderElement
{
    private readonly float[] _linePatternValues;
    private readonly float[] _markerPatternValues;

    public Alignment Alignment { get; }

    public IReadOnlyList<Vector2> Line { get; }

    public Rectangle2 LineBox { get; }

    public IReadOnlyList<Vector2> StartMarker { get; }

    public Rectangle2 StartMarkerBox { get; }

    public IReadOnlyList<Vector2> EndMarker { get; }

    public Rectangle2 EndMarkerBox { get; }

    public LogiKalLinePattern LinePattern { get; }

    public LogiKalLinePattern MarkerPattern { get; }


    public CrossSectionLineRenderElement(DepthSpan depthSpan, Alignment alignment, IReadOnlyList<Vector2> line, LogiKalLinePattern linePattern, IReadOnlyList<Vector2> startMarker, IReadOnlyList<Vector2> endMarker, LogiKalLinePattern markerPattern) : base(depthSpan, false, false)
    {
        Alignment = alignment;

        Line = line ?? throw new ArgumentNullException(nameof(line));
        // Each box is computed once here, so it reflects the points as they are at construction
        // time.
        LineBox = Rectangle2.Create(line);

        StartMarker = startMarker ?? throw new ArgumentNullException(nameof(startMarker));
        StartMarkerBox = Rectangle2.Create(startMarker);

        EndMarker = endMarker ?? throw new ArgumentNullException(nameof(endMarker));
        EndMarkerBox = Rectangle2.Create(endMarker);

        LinePattern = linePattern;
        // Every dash value of the main line is multiplied by 4, so a scheme of [2, 1] becomes [8,
        // 4]. The marker pattern below keeps its converted values as they are.
        _linePatternValues = CanvasLinePatternTranslator.ConvertToCanvasSchemeByType(linePattern).Select(value => value * 4).ToArray();

        MarkerPattern = markerPattern;
        _markerPatternValues = CanvasLinePatternTranslator.ConvertToCanvasSchemeByType(markerPattern);
    }

    public override void Draw(IRenderCanvas canvas)
    {
        if (canvas == null) throw new ArgumentNullException(nameof(canvas));

        canvas.DrawLines(Line, DefaultStrokeColor, DefaultStrokeWidth, false, _linePatternValues);
        canvas.DrawLines(StartMarker, DefaultStrokeColor, DefaultStrokeWidth, false, _markerPatternValues);
        canvas.DrawLines(EndMarker, DefaultStrokeColor, DefaultStrokeWidth, false, _markerPatternValues);
    }

    protected override Rectangle2 GenerateBoundingBox()
    {
        // Unlike LineBox, StartMarkerBox and EndMarkerBox, which each cover one list, this box
        // spans the line and both markers at once.
        return Rectangle2.Create(Line.Concat(StartMarker).Concat(EndMarker).ToList());
    }
}
