using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Form provides funtions for finding relations between grid elements.
/// </summary>
public static class RelationFinder
{
    /// <summary>
    /// Gets the edges in a line for the given node and alignment.
    /// </summary>
    /// <param name="grid">The grid to search for edges in.</param>
    /// <param name="node">The node for which to search the line.</param>
    /// <param name="alignment">The alignment to use to find found.</param>
    /// <returns>Enumerable with all edges in alignment with the given node.</returns>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="grid"/> is <see langword="null"/>.</exception>
    public static IReadOnlyCollection<Edge> GetEdgesInLine(IReadableGrid grid, System.Drawing.Point node,
        Alignment alignment)
    {
        if (grid == null)
        {
            throw new ArgumentNullException(nameof(grid));
        }

        var nodeLocation = GetLocation(node, alignment);
        
        // An edge matches only when both nodes lie on the node's grid line; edges crossing the
        // line are excluded.
        return grid.Elements.OfType<Edge>()
            .Where(edge => edge.GetNodes().All(compareNode => GetLocation(compareNode, alignment) == nodeLocation))
            .ToList();
    }

    private static int GetLocation(System.Drawing.Point nodeLocation, Alignment alignment)
    {
        return alignment switch
        {
            Alignment.X => nodeLocation.X,
            Alignment.Y => nodeLocation.Y,
            _ => throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null)
        };
    }
}
