using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Represents a flat surface in 2d space, which is a good representation of a slab in 3d space.
/// </summary>
public sealed class Surface : GridElement
{
    /// <summary>
    /// Construct an instance of <see cref="Surface"/>.
    /// </summary>
    /// <param name="edges">The edges of the surface.</param>
    public Surface(IReadOnlyList<Edge> edges)
    {
        // The list is stored as given and never validated as a closed contour. Edge side links are
        // not set here.
        Edges = edges ?? throw new ArgumentNullException(nameof(edges));
    }

    /// <summary>
    /// Gets the edges of the surface.
    /// </summary>
    public IReadOnlyList<Edge> Edges { get; }
    
    /// <inheritdoc />
    public override IEnumerable<Point> GetNodes()
    {
        // Nodes shared by adjacent edges are returned once per edge, so each corner normally
        // appears twice.
        return Edges.SelectMany(edge => edge.GetNodes());
    }
}
