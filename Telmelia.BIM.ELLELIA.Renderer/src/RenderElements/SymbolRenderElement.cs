/*
 * Draws an open polyline in one colour at width 1 with a dash pattern taken from its line pattern.
 * The dash segments are converted once in the constructor and reused on every Draw.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

using Shared.LogiKal;

public sealed class SymbolRenderElement : RenderElement
{
    public IReadOnlyList<Vector2> Path { get; }

    public Color Color { get; }
    public LogiKalLinePattern LinePattern { get; }

    private readonly float[] _linePatternSegments;

    public SymbolRenderElement(DepthSpan depthSpan, IReadOnlyList<Vector2> path, Color color, LogiKalLinePattern linePattern)
        : base(depthSpan, true, true)
    {
        if (path is null)
        {
            throw new ArgumentNullException(nameof(path));
        }

        if (path.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(path));
        }

        Path = path;
        Color = color;
        LinePattern = linePattern;

        // Each segment length from the translator is multiplied by 4, so a value of 2 becomes 8 on
        // the canvas.
        _linePatternSegments = [.. Helper.CanvasLinePatternTranslator.ConvertToCanvasSchemeByType(LinePattern)
            .Select(value => value * 4f)];
    }

    public override void Draw(IRenderCanvas canvas)
    {
        ArgumentNullException.ThrowIfNull(canvas);

        canvas.DrawLines(Path, Color, 1, false, _linePatternSegments);
    }

    /// <summary>
    /// The box spans the path points only; the stroke width and dashes add nothing to it.
    /// </summary>
    protected override Rectangle2 GenerateBoundingBox()
    {
        return Rectangle2.Create(Path);
    }
}
