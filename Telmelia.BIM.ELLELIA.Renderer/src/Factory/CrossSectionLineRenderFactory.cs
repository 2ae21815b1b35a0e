/*
 * Turns a CrossSectionLine into one render element. The line's end points come from the line's own
 * GetSectionLineValues, using the stored construction size. A short three-point arrow head is
 * attached at each end, shaped by the alignment. In the right perspective every point is passed
 * through MirrorAlongYAxis. The element draws the line dashed and the arrows dotted, and links
 * back to its source line.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class CrossSectionLineRenderFactory : IRenderFactory<CrossSectionLine>
{
    private readonly Vector2 _constructionSize;

    /// <summary>
    /// A fixed distance handed to GetSectionLineValues on every call, together with the
    /// construction size.
    /// </summary>
    private const float ArrowDistanceToElement = 15f;

    public CrossSectionLineRenderFactory(Vector2 constructionSize)
    {
        // Only negative components are rejected; a zero width or height is accepted.
        if (constructionSize.X < 0 || constructionSize.Y < 0)
            throw new ArgumentNullException(nameof(constructionSize));
        _constructionSize = constructionSize;
    }

    /// <summary>
    /// Accepts every non-null line; a null argument throws instead of returning false.
    /// </summary>
    public bool SupportsRenderData(CrossSectionLine renderData)
    {
        if (renderData == null)
            throw new ArgumentNullException(nameof(renderData));
        return true;
    }

    /// <summary>
    /// Because this is an iterator, the null check and all work run only when the sequence is
    /// enumerated. It yields exactly one element.
    /// </summary>
    public IEnumerable<RenderElement> CreateRenderElements(CrossSectionLine crossSectionLine, SectionPerspective perspective)
    {
        if (crossSectionLine == null)
            throw new ArgumentNullException(nameof(crossSectionLine));

        crossSectionLine.GetSectionLineValues(_constructionSize, out var startPosition, out var endPosition, ArrowDistanceToElement);
        yield return BuildCrossSectionLine(crossSectionLine, startPosition, endPosition, perspective);
    }

    private CrossSectionLineRenderElement BuildCrossSectionLine(
        CrossSectionLine crossSectionLine,
        Vector2 startPosition,
        Vector2 endPosition,
        SectionPerspective perspective)
    {
        // Each arrow has three points: the line end, a point offset 50 on both axes, and a point
        // 100 along the line's axis. For example, a vertical start at (200,0) gives (200,0),
        // (250,-50), (200,-100).
        IReadOnlyList<Vector2> arrowStartPolyLine;
        IReadOnlyList<Vector2> arrowEndPolyLine;

        switch (crossSectionLine.Alignment)
        {
            case Alignment.Vertical:
                arrowStartPolyLine = new[]
                {
                    startPosition,
                    new Vector2(startPosition.X + 50, startPosition.Y - 50),
                    new Vector2(startPosition.X, startPosition.Y - 100)
                };
                // The end arrow flips the Y offsets of the start arrow, so it extends past the end
                // toward larger Y.
                arrowEndPolyLine = new[]
                {
                    endPosition,
                    new Vector2(endPosition.X + 50, endPosition.Y + 50),
                    new Vector2(endPosition.X, endPosition.Y + 100)
                };
                break;
            case Alignment.Horizontal:
                // Horizontal arrows extend along X: the start one toward smaller X and the end one
                // toward larger X. Both bend to Y-50.
                arrowStartPolyLine = new[]
                {
                    startPosition,
                    new Vector2(startPosition.X - 50, startPosition.Y - 50),
                    new Vector2(startPosition.X - 100, startPosition.Y)
                };
                arrowEndPolyLine = new[]
                {
                    endPosition,
                    new Vector2(endPosition.X + 50, endPosition.Y - 50),
                    new Vector2(endPosition.X + 100, endPosition.Y)
                };
                break;
            default:
                // Any alignment other than these two throws.
                throw new ArgumentOutOfRangeException(nameof(Alignment), crossSectionLine.Alignment, null);
        }

        IReadOnlyList<Vector2> linePoints = new[] { startPosition, endPosition };

        // Only the right perspective is mirrored. The line and both arrows go through the same
        // transform, so they stay attached to each other.
        if (perspective == SectionPerspective.Right)
        {
            linePoints = linePoints.Select(GeometricalFunctions.MirrorAlongYAxis).ToList();
            arrowStartPolyLine = arrowStartPolyLine.Select(GeometricalFunctions.MirrorAlongYAxis).ToList();
            arrowEndPolyLine = arrowEndPolyLine.Select(GeometricalFunctions.MirrorAlongYAxis).ToList();
        }

        // Uses the fixed section-line depth span. The collection initializer adds the source line
        // to LinkedData so the element can be traced back to it.
        return new CrossSectionLineRenderElement(
            DepthSpan.SectionLineDepthSpan,
            crossSectionLine.Alignment,
            linePoints,
            LogiKalLinePattern.Dash,
            arrowStartPolyLine,
            arrowEndPolyLine,
            LogiKalLinePattern.Dot) { LinkedData = { crossSectionLine } };
    }
}
