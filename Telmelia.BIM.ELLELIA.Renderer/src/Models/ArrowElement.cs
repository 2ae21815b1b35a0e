/*
 * Immutable description of an arrow: the shaft points, the head polygon points, a stroke width and
 * a color. Both point lists must be non-null and are stored as the given references.
 */
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Renderer.Models;

public sealed class ArrowElement
{
    public ArrowElement(IReadOnlyList<Vector2> arrowLine, IReadOnlyList<Vector2> arrowPoly, float strokeWidth, Color color)
    {
        ArrowLine = arrowLine ?? throw new ArgumentNullException(nameof(arrowLine));
        ArrowPoly = arrowPoly ?? throw new ArgumentNullException(nameof(arrowPoly));
        StrokeWidth = strokeWidth;
        Color = color;
    }

    public IReadOnlyList<Vector2> ArrowLine { get; }
    public IReadOnlyList<Vector2> ArrowPoly { get; }
    public float StrokeWidth { get; }
    public Color Color { get; }
}
