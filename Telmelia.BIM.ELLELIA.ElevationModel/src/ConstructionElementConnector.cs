/*
 * Groups elements of the grid passed to the constructor. A surface is grouped with its neighbours
 * across profile edges. An edge is grouped with the edges found along its line, ordered by
 * position.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using System.Drawing;

public sealed class ConstructionElementConnector
{
    private readonly IReadableGrid _grid;

    public ConstructionElementConnector(IReadableGrid grid)
    {
        _grid = grid ?? throw new ArgumentNullException(nameof(grid));
    }

    public List<Surface> GetConnectedSurfaces(Surface surface)
    {
        if (surface == null)
        {
            throw new ArgumentNullException(nameof(surface));
        }

        HashSet<Surface> connectedSurfaces = [];

        // Only edges whose section payload is in the Profile category link surfaces. Both sides of
        // each such edge are taken, so the start surface may come in again, and the set absorbs
        // that duplicate.
        IEnumerable<Surface> connectedProfileSurfaces = surface.Edges
            .Where(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.Profile))
            .SelectMany(edge => new[] { edge.SurfaceSide1, edge.SurfaceSide2 });

        connectedSurfaces.UnionWith(connectedProfileSurfaces);

        // The start surface is always in the result, even when it has no profile edges. The list
        // order follows the set and is not sorted.
        connectedSurfaces.Add(surface);

        return connectedSurfaces.ToList();
    }

    public List<Edge> GetConnectedEdges(Edge edge)
    {
        if (edge == null)
        {
            throw new ArgumentNullException(nameof(edge));
        }

        Dictionary<Edge,float> connectedEdges = [];
        Alignment alignment = edge.GetAlignment();

        // Each edge found in line from the start node along the same alignment is keyed by the
        // mean of its end nodes' Y when horizontal and X when vertical. If the finder returned the
        // same edge twice, Add would throw.
        foreach (Edge crossingEdge in RelationFinder.GetEdgesInLine(_grid, edge.StartNode, alignment))
        {
            Point crossingEdgeStartNode = crossingEdge.StartNode;
            Point crossingEdgeEndNode = crossingEdge.EndNode;

            switch (alignment)
            {
                case Alignment.Horizontal:
                    // Point coordinates are integers, so the sum is taken as an int before the
                    // float division: ends at Y 10 and 15 give 12.5.
                    connectedEdges.Add(crossingEdge, (crossingEdgeStartNode.Y + crossingEdgeEndNode.Y) / 2.0f);
                    break;
                case Alignment.Vertical:
                    connectedEdges.Add(crossingEdge, (crossingEdgeStartNode.X + crossingEdgeEndNode.X) / 2.0f);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
            }
        }

        // Ascending by that key, so the edge with the lowest midpoint comes first.
        return [.. connectedEdges.OrderBy(item => item.Value).Select(item => item.Key)];
    }
}
