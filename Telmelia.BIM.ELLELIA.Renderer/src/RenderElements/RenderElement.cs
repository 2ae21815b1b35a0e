/*
 * Base for every element the renderer draws. It holds the depth span used for ordering, the
 * selection and highlight state, free linked data and a cached bounding box. Subclasses supply
 * Draw and GenerateBoundingBox. Callers read the box through BoundingBox, which runs
 * GenerateBoundingBox only when nothing is cached or a recalculation is forced. The shared colours
 * and widths are the styles subclasses use for default, selected and highlighted drawing.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Collections;
using System.Drawing;
using System.Numerics;

using Core.Math;

using Rendering;

public abstract class RenderElement
{
    public static readonly Color DefaultShiftColor = Color.Transparent;
    public static readonly Color DefaultStrokeColor = Color.Black;
    public static readonly Color SelectedShiftColor = Color.FromArgb(alpha: 175, red: 255, green: 0, blue: 0);
    public static readonly Color SelectedStrokeColor = Color.LightGray;
    public static readonly Color HighlightedShiftColor = Color.FromArgb(alpha: 175, red: 255, green: 255, blue: 0);
    public static readonly Color HighlightedStrokeColor = Color.LightGray;

    public const float DefaultStrokeWidth = 1;
    public const float SelectedStrokeWidth = 2;
    public const float HighlightedStrokeWidth = 2;

    private bool _selected;
    private bool _highlighted;

    private Rectangle2? _boundingBox;

    public abstract void Draw(IRenderCanvas canvas);
    protected abstract Rectangle2 GenerateBoundingBox();

    protected RenderElement(DepthSpan depthSpan, bool selectable, bool highlightable)
    {
        DepthSpan = depthSpan ?? throw new ArgumentNullException(nameof(depthSpan));

        Selectable = selectable;
        Highlightable = highlightable;

        LinkedData = [];
    }

    public DepthSpan DepthSpan { get; }

    public bool Selectable { get; }
    public bool Selected
    {
        // The stored flag is masked by Selectable: setting true on a non-selectable element is
        // kept but reads back as false. Highlighted works the same way with Highlightable.
        get => Selectable && _selected;
        set => _selected = value;
    }

    public bool Highlightable { get; }
    public bool Highlighted
    {
        get => Highlightable && _highlighted;
        set => _highlighted = value;
    }

    public List<object> LinkedData { get; }

    public Rectangle2 BoundingBox()
    {
        return BoundingBox(false);
    }

    /// <summary>
    /// The first call computes and caches the box, and later calls return the cache until
    /// forceRecalculation is true, which replaces it.
    /// </summary>
    public Rectangle2 BoundingBox(bool forceRecalculation)
    {
        if(_boundingBox.HasValue && !forceRecalculation)
        {
            return _boundingBox.Value;
        }

        _boundingBox = GenerateBoundingBox();
        return _boundingBox.Value;
    }

    /// <summary>
    /// Returns four corners of the band the text occupies along start to end. One side is the path
    /// itself; the other is shifted by 0.75 × textSize − textOffset along the direction turned a
    /// quarter turn counterclockwise. For start (0,0), end (10,0), size 8 and offset −2 the shift
    /// is (0,8), giving (0,8), (0,0), (10,8) and (10,0).
    /// </summary>
    protected static IEnumerable<Vector2> GenerateTextBoundingBox(Vector2 start, Vector2 end, float textSize, float textOffset)
    {
        Vector2 direction = Vector2.Normalize(end - start);
        Matrix3x2 rotationMatrix = Matrix3x2.CreateRotation(MathF.PI / 2);
        Vector2 normalDirection = Vector2.Transform(direction, rotationMatrix);

        Vector2 textTopLine = textSize * 0.75f * normalDirection - textOffset * normalDirection;
        Vector2 textBottomLine = Vector2.Zero;

        yield return start + textTopLine;
        yield return start + textBottomLine;
        yield return end + textTopLine;
        yield return end + textBottomLine;
    }
}
