/*
 * Lays out four wall section parts around a common frame and turns them into render elements. For
 * each valid profile, the part factory first reports a bounding rectangle and the part's own
 * origin offset. CalculateOrigins then places the left part below the top strip and the top part
 * to the right of the left column. It places the right part past the wider of top and bottom, and
 * the bottom part below the taller of left and right. Only once all four sizes are known does
 * Create ask the same factory for each side's elements at its origin. CreateDebug repeats this
 * layout and adds outlines and origin markers.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public sealed class WallSectionRendererFactory
{
    private readonly WallSectionProfileContainer _wallSectionProfiles;
    private readonly WallSectionPartFactory _wallSectionPartFactory;

    /// <summary>
    /// Both dependencies are fixed here and null is rejected, so the other methods use them without
    /// checks.
    /// </summary>
    public WallSectionRendererFactory(WallSectionProfileContainer wallSectionProfiles, WallSectionPartFactory wallSectionPartFactory)
    {
        _wallSectionProfiles = wallSectionProfiles ?? throw new ArgumentNullException(nameof(wallSectionProfiles));
        _wallSectionPartFactory = wallSectionPartFactory ?? throw new ArgumentNullException(nameof(wallSectionPartFactory));
    }

    /// <summary>
    /// Returns the elements of every valid side, appended in the order left, top, right, bottom. An
    /// invalid side adds nothing, so with no valid side the list is empty.
    /// </summary>
    public IReadOnlyList<RenderElement> Create()
    {
        var leftProfile = _wallSectionProfiles.LeftWallSectionProfile;
        var topProfile = _wallSectionProfiles.TopWallSectionProfile;
        var rightProfile = _wallSectionProfiles.RightWallSectionProfile;
        var bottomProfile = _wallSectionProfiles.BottomWallSectionProfile;

        (var leftOrigin, var topOrigin, var rightOrigin, var bottomOrigin) = CalculateOrigins(leftProfile, topProfile, rightProfile, bottomProfile);

        // The origins computed above depend on all four rectangles, so no part is created until
        // every side's size is known.
        var renderElements = new List<RenderElement>();

        if (leftProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateLeft(leftOrigin, leftProfile));
        if (topProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateTop(topOrigin, topProfile));
        if (rightProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateRight(rightOrigin, rightProfile));
        if (bottomProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateBottom(bottomOrigin, bottomProfile));

        return renderElements;
    }

    /// <summary>
    /// Each side's origin is a layout offset derived from the other sides' rectangles, plus the
    /// origin offset reported by its own size call. The part factory is given the sum.
    /// </summary>
    private (Vector2 leftOrigin, Vector2 topOrigin, Vector2 rightOrigin, Vector2 bottomOrigin) CalculateOrigins(WallSectionProfile leftProfile, WallSectionProfile topProfile, WallSectionProfile rightProfile, WallSectionProfile bottomProfile)
    {
        // An invalid side makes no size call: it keeps a zero origin offset and uses
        // Rectangle2.Empty as its rectangle. Its effect on the other sides is therefore the width
        // and height of that empty rectangle.
        var tempLeftOrigin = Vector2.Zero;
        var leftRect = leftProfile.IsValid() ? _wallSectionPartFactory.CalculateLeftSize(leftProfile, out tempLeftOrigin) : Rectangle2.Empty;

        var tempTopOrigin = Vector2.Zero;
        var topRect = topProfile.IsValid() ? _wallSectionPartFactory.CalculateTopSize(topProfile, out tempTopOrigin) : Rectangle2.Empty;

        var tempRightOrigin = Vector2.Zero;
        var rightRect = rightProfile.IsValid() ? _wallSectionPartFactory.CalculateRightSize(rightProfile, out tempRightOrigin) : Rectangle2.Empty;

        var tempBottomOrigin = Vector2.Zero;
        var bottomRect = bottomProfile.IsValid() ? _wallSectionPartFactory.CalculateBottomSize(bottomProfile, out tempBottomOrigin) : Rectangle2.Empty;

        // The middle column takes the wider of top and bottom, and the middle band the taller of
        // left and right. This lets the right and bottom parts clear both neighbours even when the
        // opposite sides differ in size.
        var bottomTopWidth = Math.Max(topRect.Width, bottomRect.Width);
        var leftRightHeight = Math.Max(leftRect.Height, rightRect.Height);

        // Example: left 10 wide and 60 tall, top 40 wide and 5 tall, right 50 tall, bottom 30
        // wide. The layout offsets come out as left (0, -5), top (10, 0), right (10 + 40, -5) =
        // (50, -5) and bottom (10, -5 - 60) = (10, -65). Each side's own origin offset is added to
        // these.
        var leftOrigin = new Vector2(0, -topRect.Height) + tempLeftOrigin;
        var topOrigin = new Vector2(leftRect.Width, 0) + tempTopOrigin;
        var rightOrigin = new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height) + tempRightOrigin;
        var bottomOrigin = new Vector2(leftRect.Width, -topRect.Height - leftRightHeight) + tempBottomOrigin;

        return (leftOrigin, topOrigin, rightOrigin, bottomOrigin);
    }

    /// <summary>
    /// Repeats the CalculateOrigins arithmetic inline, so the debug outlines only line up with the
    /// parts while both copies agree. The debug elements come first in the list, followed by the
    /// same parts Create returns.
    /// </summary>
    public IReadOnlyList<RenderElement> CreateDebug()
    {
        var leftProfile = _wallSectionProfiles.LeftWallSectionProfile;
        var topProfile = _wallSectionProfiles.TopWallSectionProfile;
        var rightProfile = _wallSectionProfiles.RightWallSectionProfile;
        var bottomProfile = _wallSectionProfiles.BottomWallSectionProfile;

        var tempLeftOrigin = Vector2.Zero;
        var leftRect = leftProfile.IsValid() ? _wallSectionPartFactory.CalculateLeftSize(leftProfile, out tempLeftOrigin) : Rectangle2.Empty;

        var tempTopOrigin = Vector2.Zero;
        var topRect = topProfile.IsValid() ? _wallSectionPartFactory.CalculateTopSize(topProfile, out tempTopOrigin) : Rectangle2.Empty;

        var tempRightOrigin = Vector2.Zero;
        var rightRect = rightProfile.IsValid() ? _wallSectionPartFactory.CalculateRightSize(rightProfile, out tempRightOrigin) : Rectangle2.Empty;

        var tempBottomOrigin = Vector2.Zero;
        var bottomRect = bottomProfile.IsValid() ? _wallSectionPartFactory.CalculateBottomSize(bottomProfile, out tempBottomOrigin) : Rectangle2.Empty;

        var bottomTopWidth = Math.Max(topRect.Width, bottomRect.Width);
        var leftRightHeight = Math.Max(leftRect.Height, rightRect.Height);

        var leftOrigin = new Vector2(0, -topRect.Height) + tempLeftOrigin;
        var topOrigin = new Vector2(leftRect.Width, 0) + tempTopOrigin;
        var rightOrigin = new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height) + tempRightOrigin;
        var bottomOrigin = new Vector2(leftRect.Width, -topRect.Height - leftRightHeight) + tempBottomOrigin;

        // Each outline walks the four corners of a side's rectangle in turn: P0, (P0.X, P1.Y), P1,
        // (P1.X, P0.Y). They are shifted by that side's layout offset but not by its own origin
        // offset, so the outline shows the box the layout reserved.
        var leftPolygon = SectionGeometryUtilities.CreatePolygon(
            Color.Green,
            new Vector2[]
            {
                leftRect.P0 + new Vector2(0, -topRect.Height),
                new Vector2(leftRect.P0.X, leftRect.P1.Y) + new Vector2(0, -topRect.Height),
                leftRect.P1 + new Vector2(0, -topRect.Height),
                new Vector2(leftRect.P1.X, leftRect.P0.Y) + new Vector2(0, -topRect.Height),
            });
        var topPolygon = SectionGeometryUtilities.CreatePolygon(
            Color.Green,
            new Vector2[]
            {
                topRect.P0 + new Vector2(leftRect.Width, 0),
                new Vector2(topRect.P0.X, topRect.P1.Y) + new Vector2(leftRect.Width, 0),
                topRect.P1 + new Vector2(leftRect.Width, 0),
                new Vector2(topRect.P1.X, topRect.P0.Y) + new Vector2(leftRect.Width, 0),
            });
        var rightPolygon = SectionGeometryUtilities.CreatePolygon(
            Color.Green,
            new Vector2[]
            {
                rightRect.P0 + new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height),
                new Vector2(rightRect.P0.X, rightRect.P1.Y) + new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height),
                rightRect.P1 + new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height),
                new Vector2(rightRect.P1.X, rightRect.P0.Y) + new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height),
            });
        var bottomPolygon = SectionGeometryUtilities.CreatePolygon(
            Color.Green,
            new Vector2[]
            {
                bottomRect.P0 + new Vector2(leftRect.Width, -topRect.Height - leftRightHeight),
                new Vector2(bottomRect.P0.X, bottomRect.P1.Y) + new Vector2(leftRect.Width, -topRect.Height - leftRightHeight),
                bottomRect.P1 + new Vector2(leftRect.Width, -topRect.Height - leftRightHeight),
                new Vector2(bottomRect.P1.X, bottomRect.P0.Y) + new Vector2(leftRect.Width, -topRect.Height - leftRightHeight),
            });


        // Each side gets a blue marker of size 4 at its final origin, drawn before its green
        // outline, all on DebugDepthSpan. These eight elements are added for all four sides,
        // whether or not their profiles are valid.
        var renderElements = new List<RenderElement>()
        {
            new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, tempLeftOrigin + new Vector2(0, -topRect.Height), 4, Color.Blue),
            new BlockRenderElement(leftPolygon, DepthSpan.DebugDepthSpan, 1.0F, false),
            new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, tempTopOrigin + new Vector2(leftRect.Width, 0), 4, Color.Blue),
            new BlockRenderElement(topPolygon, DepthSpan.DebugDepthSpan, 1.0F, false),
            new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, tempRightOrigin + new Vector2(leftRect.Width + bottomTopWidth, -topRect.Height), 4, Color.Blue),
            new BlockRenderElement(rightPolygon, DepthSpan.DebugDepthSpan, 1.0F, false),
            new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, tempBottomOrigin + new Vector2(leftRect.Width, -topRect.Height - leftRightHeight), 4, Color.Blue),
            new BlockRenderElement(bottomPolygon, DepthSpan.DebugDepthSpan, 1.0F, false),
        };

        // The part elements follow the debug elements and are added in the same side order as in
        // Create.
        if (leftProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateLeft(leftOrigin, leftProfile));
        if (topProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateTop(topOrigin, topProfile));
        if (rightProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateRight(rightOrigin, rightProfile));
        if (bottomProfile.IsValid())
            renderElements.AddRange(_wallSectionPartFactory.CreateBottom(bottomOrigin, bottomProfile));

        return renderElements;
    }
}
