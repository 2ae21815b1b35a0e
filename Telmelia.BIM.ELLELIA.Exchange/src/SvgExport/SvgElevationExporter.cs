/*
 * Turns the construction's render elements into a flat list of SVG elements scaled to fit a
 * MaxWidth by MaxHeight box. CreateDrawing takes the elements for the current SectionPerspective
 * and SymbolView from a RenderElementExporter and finds their joint bounding box. It then moves
 * every point into an SVG frame with its origin at the box's top-left corner. Fillings and
 * profiles become polygons. Symbols become groups of line segments, dashed by their line pattern.
 * Set the properties before calling CreateDrawing, since they are read only during that call.
 */
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.LogiKal;
using Svg;
using Color = System.Drawing.Color;
using RenderElement = Telmelia.BIM.ELLELIA.Renderer.RenderElements.RenderElement;

namespace Telmelia.BIM.ELLELIA.Exchange.SvgExport;

public sealed class SvgElevationExporter
{
    /// <summary>
    /// Built once in the constructor from the construction and the cross-section lines, and reused
    /// by every CreateDrawing call.
    /// </summary>
    private readonly RenderElementExporter _renderElementExporter;

    /// <summary>
    /// MaxHeight and MaxWidth bound the drawing in SVG units; the smaller of the two fitting
    /// factors wins, so at most one limit is reached exactly.
    /// </summary>
    public float MaxHeight { get; set; } = 100;

    public float MaxWidth { get; set; } = 100;

    /// <summary>
    /// When false, polygons are filled white instead of their own colour, while outlines stay
    /// black.
    /// </summary>
    public bool Colored { get; set; } = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="SvgElevationExporter" /> class.
    /// </summary>
    /// <param name="construction">The construction.</param>
    /// <param name="crossSectionLineContainer">The cross section line container.</param>
    public SvgElevationExporter(Construction construction, CrossSectionLineContainer crossSectionLineContainer)
    {
        _renderElementExporter = new RenderElementExporter(
            construction ?? throw new ArgumentNullException(nameof(construction)),
            crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer))
        );
    }

    /// <summary>
    /// Gets or sets the Section perspective.
    /// </summary>
    public SectionPerspective SectionPerspective { get; set; }

    /// <summary>
    /// Gets or sets the Symbol view.
    /// </summary>
    public SymbolView SymbolView { get; set; }

    /// <summary>
    /// Creates the drawing.
    /// </summary>
    public IReadOnlyList<SvgElement> CreateDrawing()
    {
        var svgElements = new List<SvgElement>();
        // When no render elements come back, the empty list is returned before any bounding box or
        // scale is computed.
        var exportRenderElements = _renderElementExporter.GetRenderElements(SectionPerspective, SymbolView);
        if (exportRenderElements.RenderElements.Count == 0)
        {
            return svgElements;
        }
        var boundingBox = RenderElementBoundingBoxCalculator.WindowElements(exportRenderElements.RenderElements);
        var scalingValueByWidth = MaxWidth / boundingBox.Width;
        var scalingValueByHeight = MaxHeight / boundingBox.Height;
        // Taking the minimum keeps the aspect ratio and fits both limits: a 2000 by 1000 box with
        // both limits at 100 gives 0.05 and 0.1, so scale 0.05 yields a 100 by 50 drawing.
        var scale = Math.Min(scalingValueByWidth, scalingValueByHeight);
        foreach (var renderElement in exportRenderElements.RenderElements)
        {
            // Render element types that match none of these cases add nothing to the output.
            switch (renderElement)
            {
                case FillingRenderElement fillingRenderElement:
                    //Fillings have to become Polygones
                    svgElements.Add(BuildSvgPolygon(ApplyReferenceSystem(fillingRenderElement.Contour, boundingBox, scale), fillingRenderElement.Color));
                    break;
                case ProfileRenderElement profileRenderElement:
                    //Profiles have to become Polygones
                    svgElements.Add(BuildSvgPolygon(ApplyReferenceSystem(profileRenderElement.Contour, boundingBox, scale), profileRenderElement.Color));
                    break;
                case SymbolRenderElement symbolRenderElement:
                    //symbole have to become a seperates group with n axisparallel lines
                    var svgGroup = new SvgGroup();
                    var polyPointList = ApplyReferenceSystem(symbolRenderElement.Path, boundingBox, scale);
                    // The group gets one child per segment between consecutive path points, all
                    // produced lazily here.
                    foreach (var element in CreateInsertionSymbolSvgElements(polyPointList, symbolRenderElement.LinePattern, scale))
                    {
                        svgGroup.Children.Add(element);
                    }
                    svgElements.Add(svgGroup);
                    break;
            }
        }

        return svgElements;
    }

    private IReadOnlyList<Vector2> ApplyReferenceSystem(IReadOnlyList<Vector2> polyPoints, Rectangle2 boundingBox, float scale)
    {
        return polyPoints.Select(polyPoint => ApplyReferenceSystem(polyPoint, boundingBox, scale)).ToList();
    }

    /// <summary>
    /// Shifts X so the box's P0.X becomes 0 and flips Y so it is measured downward from P1.Y,
    /// matching SVG's downward Y axis; e.g. P0.X 100, P1.Y 500, point (150, 400), scale 0.1 gives
    /// (5, 10).
    /// </summary>
    private Vector2 ApplyReferenceSystem(Vector2 polyPoint, Rectangle2 boundingBox, float scale)
    {
        var xAxisTransformed = (polyPoint.X - boundingBox.P0.X);
        var yAxisTransformed = boundingBox.P1.Y - polyPoint.Y;
        return new Vector2(xAxisTransformed * scale, yAxisTransformed * scale);
    }

    private IEnumerable<SvgElement> CreateInsertionSymbolSvgElements(IReadOnlyList<Vector2> polyPoints, LogiKalLinePattern linePattern, float scale)
    {
        // Stops at Count - 1, so the modulo never wraps and the path stays open: n points give n -
        // 1 lines, and fewer than two points give none.
        for (var i = 0; i < polyPoints.Count - 1; i++)
        {
            var startVector = polyPoints[i];
            var nextVector = polyPoints[(i + 1) % polyPoints.Count];
            var svgLine = CreateSvgLine(startVector, nextVector);
            if (linePattern != LogiKalLinePattern.Solid)
            {
                // Fetched and converted again for every segment; all segments of one symbol get
                // the same dash array.
                var logiKalLinePatternSegments = LogiKalLinePatternConverter.GenerateByType(linePattern);
                svgLine.StrokeDashArray = ConvertToSvgSchemeByFloatArray(logiKalLinePatternSegments, scale);
            }
            yield return svgLine;
        }
    }

    private static SvgElement CreateSvgLine(Vector2 startVector, Vector2 nextVector)
    {
        return new SvgLine
        {
            StartX = startVector.X,
            StartY = startVector.Y,
            EndX = nextVector.X,
            EndY = nextVector.Y,
            Stroke = new SvgColourServer(Color.Black),
            StrokeWidth = 0.1f
        };
    }

    /// <summary>
    /// Treats the input as ascending cumulative positions and turns them into a dash/gap list.
    /// Differences give segment lengths, an odd count is made even by merging the last into the
    /// first, then the list is rotated left by one. For example, [2, 3, 5] gives lengths [2, 1, 2],
    /// merging gives [4, 1], and rotating gives [1, 4] before scaling. An empty input gives an
    /// empty collection.
    /// </summary>
    private static SvgUnitCollection ConvertToSvgSchemeByFloatArray(float[] logiKalLinePatternSegments, float scale)
    {
        var absolutValueList = new List<float>();
        for (var i = 0; i < logiKalLinePatternSegments.Length; i++)
        {
            var absolutValue = i > 0 ? logiKalLinePatternSegments[i] - logiKalLinePatternSegments[i - 1] : logiKalLinePatternSegments[i];
            absolutValueList.Add(absolutValue);
        }
        //an even quantity of elements is needed, so we add the first segmentpart to the last segment and remove the first segment
        if (absolutValueList.Count % 2 == 1)
        {
            absolutValueList[0] += absolutValueList[^1];
            absolutValueList.RemoveAt(absolutValueList.Count - 1);
        }
        //the elements are shifted by one, so that the lines match the logikal pattern
        var shiftedAbsolutValueArray = new float[absolutValueList.Count];
        // Index i % Count maps the last slot back to element 0, giving a left rotation by one.
        for (var i = 1; i <= absolutValueList.Count; i++)
        {
            shiftedAbsolutValueArray[i - 1] = absolutValueList[i % absolutValueList.Count];
        }
        //mapping to svg representation
        var svgUnitCollection = new SvgUnitCollection();
        // Dash lengths are multiplied by the drawing scale, so the pattern keeps its proportion to
        // the geometry; stroke widths elsewhere stay a fixed 0.1.
        svgUnitCollection.AddRange(shiftedAbsolutValueArray.Select(simpleSegment => new SvgUnit(simpleSegment * scale)));
        return svgUnitCollection;
    }

    private Svg.SvgElement BuildSvgPolygon(IReadOnlyList<Vector2> polyPointsList, Color fillColor)
    {
        // The even-odd rule means regions the contour encloses an even number of times are left
        // unfilled.
        var svgPolygon = new SvgPolygon
        {
            Points = new SvgPointCollection(),
            Fill = new SvgColourServer(Colored ? fillColor : Color.White),
            FillRule = SvgFillRule.EvenOdd,
            Stroke = new SvgColourServer(Color.Black),
            StrokeWidth = 0.1f
        }; foreach (var polyPoint in polyPointsList)
        {
            // SvgPointCollection holds flat coordinates, so each point is added as an X, Y pair.
            svgPolygon.Points.AddRange(new SvgUnit[] { polyPoint.X, polyPoint.Y });
        }

        return svgPolygon;
    }
}
