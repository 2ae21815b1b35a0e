/*
 * Draws a point marker: a cross of two strokes centred on a location, with a label holding the
 * optional text and the coordinates to one decimal. The cross arms are computed once in the
 * constructor and used by both Draw and the bounding box, while the label is rebuilt on each Draw.
 * The element can be neither selected nor highlighted.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

public sealed class LocationMarkerRenderElement : RenderElement
{
    private readonly Vector2 _location;
    private readonly Color _color;
    private readonly string _text;

    private readonly IReadOnlyList<Vector2> _horizontalLine;
    private readonly IReadOnlyList<Vector2> _verticalLine;

    public LocationMarkerRenderElement(DepthSpan depthSpan, Vector2 location, int size, Color color,
        string text) : base(depthSpan, false, false)
    {
        _location = location;
        _color = color;
        _text = text ?? throw new ArgumentNullException(nameof(text));

        // Each arm runs size units either side of the location; size 10 at (0,0) gives (-10,0) to
        // (10,0) here and (0,-10) to (0,10) below.
        List<Vector2> horizontalLine =
        [
            location with { X = location.X - size },
            location with { X = location.X + size },
        ];
        _horizontalLine = horizontalLine;

        List<Vector2> verticalLine =
        [
            location with { Y = location.Y - size },
            location with { Y = location.Y + size },
        ];
        _verticalLine = verticalLine;
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        string effectiveText = string.IsNullOrWhiteSpace(_text)
            ? $"({_location.X:0.0}/{_location.Y:0.0})"
            : $"{_text} ({_location.X:0.0}/{_location.Y:0.0})";

        // The label path length is estimated at 2.5 units per character: text "A" at (1,2) gives
        // "A (1.0/2.0)", 11 characters, so the end lies 27.5 units right of the location.
        Vector2 end = _location with { X = _location.X + ((effectiveText.Length * 5f) / 2f) };
        canvas.DrawTextOnPath([_location, end], _color, 5, -5, effectiveText);

        canvas.DrawLines(_horizontalLine, _color, 2, false, null);
        canvas.DrawLines(_verticalLine, _color, 2, false, null);
    }

    /// <summary>
    /// Only the cross arms count here; the label running to the right of the location is not part
    /// of the box.
    /// </summary>
    protected override Rectangle2 GenerateBoundingBox()
    {
        List<Vector2> points = [];
        points.AddRange(_horizontalLine);
        points.AddRange(_verticalLine);

        return Rectangle2.Create(points);
    }
}
