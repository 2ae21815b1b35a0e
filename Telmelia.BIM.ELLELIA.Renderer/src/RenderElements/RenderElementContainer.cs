/*
 * Holds the elements of one drawing and paints them in depth order. Each Draw copies the set into
 * a list, sorts it with a comparer built for the given perspective and may log that order. It then
 * draws every element and may overlay a red box per element and a green box around all of them.
 * The set keeps no order of its own, so sorting on every call is what fixes the paint order.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Drawing;

using Database.Model;

using Shared.Logging;
using Core.Math;

using Rendering;

public sealed class RenderElementContainer
{
    public HashSet<RenderElement> Elements { get; } = [];

    public bool RenderDepthLogging { get; set; }
    public bool ShowSingleBoundingboxes { get; set; }
    public bool ShowCompleteBoundingbox { get; set; }

    public void Draw(IRenderCanvas renderCanvas, SectionPerspective perspective)
    {

        ArgumentNullException.ThrowIfNull(renderCanvas);

        // Sorting a copy leaves the set untouched; elements later in the list are drawn after
        // earlier ones.
        var elementsSorted = Elements.ToList();

        RenderElementDepthSpanComparer comparer = new RenderElementDepthSpanComparer(perspective);
        elementsSorted.Sort(comparer);

        if (RenderDepthLogging)
        {
            WriteRenderDepthLog(elementsSorted);
        }

        foreach (RenderElement element in elementsSorted)
        {
            element.Draw(renderCanvas);
        }

        // The overlays run after all elements so that no element is drawn on top of them.
        if(ShowSingleBoundingboxes)
        {
            foreach (RenderElement element in elementsSorted)
            {
                DrawBoundingBox(element.BoundingBox(), renderCanvas, Color.Red);
            }
        }

        if(ShowCompleteBoundingbox)
        {
            DrawBoundingBox(BoundingBox(), renderCanvas, Color.Green);
        }
    }

    private static void WriteRenderDepthLog(IReadOnlyList<RenderElement> elementsSorted)
    {
        List<string> lines = new List<string>();

        // Each line shows the index, the type name and both depth values, padded to fixed widths
        // so the columns line up in the log.
        for (int i = 0; i < elementsSorted.Count; i++)
        {
            RenderElement element = elementsSorted[i];
            string[] infos =
            [
                $"Index={i,4}",
                $"Type={element.GetType().Name,35}".PadRight(40),
                $"Exterior={element.DepthSpan.Exterior,16:0.00}".PadRight(25),
                $"Interior={element.DepthSpan.Interior,16:0.00}".PadRight(25),
            ];

            lines.Add(string.Join(" | ", infos));
        }

        string log = string.Join(Environment.NewLine, lines);

        LoggerSingleton.Instance.AddMessage(Environment.NewLine + log + Environment.NewLine);
    }

    private void DrawBoundingBox(Rectangle2 boundingBox, IRenderCanvas renderCanvas, Color color)
    {
        // The first corner is repeated at the end so the outline returns to where it started.
        renderCanvas.DrawLines(
        [
            boundingBox.BottomLeft,
            boundingBox.TopLeft,
            boundingBox.TopRight,
            boundingBox.BottomRight,
            boundingBox.BottomLeft,
        ], color, 1, false, null);
    }

    public Rectangle2 BoundingBox()
    {
        // DefaultIfEmpty supplies Rectangle2.Empty when there are no elements, since Aggregate
        // without a seed throws on an empty sequence; otherwise the element boxes are united one
        // by one.
        return Elements
            .Select(element => element.BoundingBox())
            .DefaultIfEmpty(Rectangle2.Empty)
            .Aggregate(Rectangle2.Union);
    }
}
