using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Provides data for an edge between nodes in a grid.
/// </summary>
public sealed class Edge : GridElement
{
    /// <summary>
    /// Gets the start node of the edge.
    /// </summary>
    public Point StartNode { get; }

    /// <summary>
    /// Gets the end node of the edge.
    /// </summary>
    public Point EndNode { get; }
    
    /// <summary>
    /// Gets the surface located at side 1 of the edge.
    /// </summary>
    public Surface? SurfaceSide1 { get; private set; }
    
    /// <summary>
    /// Gets the surface located at side 2 of the edge.
    /// </summary>
    public Surface? SurfaceSide2 { get; private set; }

    /// <summary>
    /// Constructs an instance of <see cref="Edge"/>.
    /// </summary>
    /// <param name="startNode">The start node of the edge.</param>
    /// <param name="endNode">The end node of the edge.</param>
    public Edge(Point startNode, Point endNode)
    {
        StartNode = startNode;
        EndNode = endNode;
    }

    /// <summary>
    /// Sets the surface for side 1.
    /// </summary>
    /// <param name="surface">The surface to set. Set <see langword="null"/> to clear.</param>
    /// <exception cref="ArgumentException">Thrown if the surface cannot be set.</exception>
    public void SetSurfaceSide1(Surface? surface)
    {
        // A surface may occupy only one side, so setting the surface already on side 2 is
        // rejected; it must also list this edge among its own edges. Null skips both checks and
        // clears the side.
        if (SurfaceSide2?.Equals(surface) == true ||
            (surface != null && !surface.Edges.Contains(this)))
        {
            throw new ArgumentException("Unable to set surface to side 1.", nameof(surface));
        }
        
        // The surface is not told about this assignment; keeping Surface.Edges and the side links
        // consistent is up to the caller.
        SurfaceSide1 = surface;
    }

    /// <summary>
    /// Sets the surface for side 2.
    /// </summary>
    /// <param name="surface">The surface to set. Set <see langword="null"/> to clear.</param>
    /// <exception cref="ArgumentException">Thrown if the surface cannot be set.</exception>
    public void SetSurfaceSide2(Surface? surface)
    {
        // Mirrors side 1: the same surface cannot sit on both sides, and a non-null surface must
        // already contain this edge.
        if (SurfaceSide1?.Equals(surface) == true ||
            (surface != null && !surface.Edges.Contains(this)))
        {
            throw new ArgumentException("Unable to set surface to side 2.", nameof(surface));
        }
        
        SurfaceSide2 = surface;
    }

    /// <summary>
    /// Gets the side number of the given <paramref name="surface"/>.
    /// </summary>
    /// <param name="surface">The surface to get the number of.</param>
    /// <returns>The side number of the given surface, or <c>0</c> if the surface does not belong to this edge.</returns>
    /// <exception cref="ArgumentNullException">Thrown if the surface is <see langword="null"/>.</exception>
    public int GetSurfaceSideNumber(Surface surface)
    {
        if (surface == null)
        {
            throw new ArgumentNullException(nameof(surface));
        }

        // Side 1 is checked first, though the setters keep one surface from holding both sides.
        if (SurfaceSide1?.Equals(surface) == true)
        {
            return 1;
        }

        if (SurfaceSide2?.Equals(surface) == true)
        {
            return 2;
        }

        // Zero means the surface is on neither side, even if it lists this edge in its own edges.
        return 0;
    }

    /// <inheritdoc />
    public override IEnumerable<Point> GetNodes()
    {
        // Start node comes first, and consumers such as path walking depend on this order being
        // stable.
        yield return StartNode;
        yield return EndNode;
    }
}
