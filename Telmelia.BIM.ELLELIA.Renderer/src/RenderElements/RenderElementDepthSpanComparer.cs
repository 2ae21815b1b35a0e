/*
 * Orders render elements for drawing, first by depth span through a comparer for the given
 * perspective. Among equal depths, unselected elements come before selected ones, and then
 * unhighlighted before highlighted. The container draws in ascending order, so elements that sort
 * later are drawn last.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

using System.Numerics;

using Database.Model;

public sealed class RenderElementDepthSpanComparer : IComparer<RenderElement>
{
    private readonly DepthSpanComparer _depthSpanComparer;

    public RenderElementDepthSpanComparer(SectionPerspective perspective)
    {
        _depthSpanComparer = new(perspective);
    }

    public int Compare(RenderElement? x, RenderElement? y)
    {
        if (x is null)
        {
            throw new ArgumentNullException(nameof(x));
        }

        if (y is null)
        {
            throw new ArgumentNullException(nameof(y));
        }

        // In aufsteigender Folge ergibt sich damit folgendes Prioritätsbild:
        // 1) Depth der Elemente
        // 2) Selektierte Elemente liegen im Vordergrund

        int depthDifference = _depthSpanComparer.Compare(x.DepthSpan, y.DepthSpan);

        if (depthDifference == 0)
        {
            // bool.CompareTo puts false before true, so at equal depth a selected x against an
            // unselected y gives 1 and x is drawn after y.
            int selectionDifference = x.Selected.CompareTo(y.Selected);

            if(selectionDifference == 0)
            {
                return x.Highlighted.CompareTo(y.Highlighted);
            }
            
            return selectionDifference;
        }

        return depthDifference;
    }
}
