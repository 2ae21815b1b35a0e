using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Represents a contour of edges in a grid.
/// </summary>
public sealed class EdgeContour : IReadOnlyList<Edge>
{
    private readonly IReadOnlyList<Edge> _items;
    
    /// <summary>
    /// Constructs an instance of <see cref="EdgeContour"/>.
    /// </summary>
    /// <param name="edges">The edges of the contour.</param>
    public EdgeContour(IReadOnlyCollection<Edge> edges)
    {
        if (edges == null)
        {
            throw new ArgumentNullException(nameof(edges));
        }

        // An invalid edge set does not throw; the contour is kept empty and Valid is false, so
        // callers must check Valid before using it.
        if (TryValidateContour(edges, out var validContour))
        {
            _items = validContour!;
            Valid = true;
        }
        else
        {
            _items = [];
            Valid = false;
        }
    }

    /// <summary>
    /// Gets a boolean indicating whether the contour is valid.
    /// </summary>
    public bool Valid { get; }

    /// <inheritdoc />
    public int Count => _items.Count;

    /// <inheritdoc />
    public Edge this[int index] => _items[index];

    /// <summary>
    /// Gets the contour as an enumerable of vectors.
    /// </summary>
    /// <param name="constructionAbsolutes">The absolutes for which to converted the absolutes to vector identifiers.</param>
    /// <returns>The enumerable of vector identifiers.</returns>
    /// <exception cref="ArgumentNullException">Throws if <paramref name="constructionAbsolutes"/> is <see langword="null"/>.</exception>
    /// <exception cref="Exception">Throws if the contour edges does not represent a valid path, i.e. due to inconsistent
    /// grid nodes.</exception>
    public IEnumerable<Vector2> GetContourVectors(FieldAbsolutes constructionAbsolutes)
    {
        if (constructionAbsolutes == null)
        {
            throw new ArgumentNullException(nameof(constructionAbsolutes));
        }
        
        // Begins at the last edge so the first shared node is the one closing the loop. On an
        // invalid, empty contour this index throws, because the iterator body only runs when
        // enumeration starts.
        var lastEdge = this[^1];

        foreach (var edge in this)
        {
            // The node between consecutive edges is the corner, so a contour of n edges yields n
            // vectors, one per corner.
            var sharingNodeC = GetSharingNode(lastEdge, edge);

            if (sharingNodeC.HasValue)
            {
                var sharingNode = sharingNodeC.Value;
                yield return constructionAbsolutes[sharingNode];
                lastEdge = edge;
            }
            else
            {
                // Reached only when consecutive edges share no node, which validation should
                // already have excluded.
                throw new Exception("Invalid path.");
            }
        }
    }

    /// <summary>
    /// Validates whether the given enumerable of edges represent a valid contour.
    /// </summary>
    /// <param name="edges">The edges to validate.</param>
    /// <param name="contour">When this method returns, contains the validated contour if one was found; otherwise, <see langword="null"/>. This parameter is treated as uninitialized.</param>
    /// <returns><see langword="true"/> if the edges represent a valid contour; otherwise, <see langword="false"/>.</returns>
    /// <exception cref="ArgumentNullException">Thrown if the edges is <see langword="null"/>.</exception>
    public static bool TryValidateContour(IReadOnlyCollection<Edge> edges, out IReadOnlyList<Edge>? contour)
    {
        contour = null;
        
        if (edges == null)
        {
            throw new ArgumentNullException(nameof(edges));
        }

        if (!TryValidatePath(edges, out var validPath))
        {
            return false;
        }
        
        // Fewer than three edges cannot enclose an area, so this rejects them even when they form
        // a path.
        if (validPath!.Count < 3)
        {
            return false;
        }

        // Checks that the first and last edges touch and that the walk ends at the node where it
        // began, which closes the loop.
        var sharingNode = GetSharingNode(validPath[0], validPath[^1]);
        if (!sharingNode.HasValue)
        {
            return false;
        }

        var startJoint = GetSharingNode(validPath[0], validPath[1]);
        var endJoint = GetSharingNode(validPath[^1], validPath[^2]);
        if (!startJoint.HasValue || !endJoint.HasValue)
        {
            return false;
        }

        var pathStart = validPath[0].StartNode == startJoint.Value ? validPath[0].EndNode : validPath[0].StartNode;
        var pathEnd = validPath[^1].StartNode == endJoint.Value ? validPath[^1].EndNode : validPath[^1].StartNode;
        if (pathStart != pathEnd)
        {
            return false;
        }

        contour = validPath;
        return true;
    }

    /// <summary>
    /// Validates whether the given enumerable of edges represent a valid path.
    /// </summary>
    /// <param name="edges">The edges to validate.</param>
    /// <param name="path">When this method returns, contains the validated path if one was found; otherwise, <see langword="null"/>. This parameter is treated as uninitialized.</param>
    /// <returns><see langword="true"/> if the edges represent a valid path; otherwise, <see langword="false"/>.</returns>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="edges"/> is <see langword="null"/>.</exception>
    public static bool TryValidatePath(IReadOnlyCollection<Edge> edges, out IReadOnlyList<Edge>? path)
    {
        path = null;
        
        if (edges == null)
        {
            throw new ArgumentNullException(nameof(edges));
        }
        
        // Works on a copy so the caller's collection is left unchanged while matched edges are
        // removed.
        var remainingEdges = edges.ToList();
        if (remainingEdges.Count == 0)
        {
            return false;
        }

        var validEdges = new List<Edge>();
        // The walk begins at a node touched by only one edge, the end of an open path, or else at
        // the start node of the first edge.
        var nextNode = remainingEdges
            .SelectMany(e => new[] { e.StartNode, e.EndNode })
            .GroupBy(n => n)
            .Where(g => g.Count() == 1)
            .Select(g => (Point?)g.Key)
            .FirstOrDefault() ?? remainingEdges[0].StartNode;

        int remainingCount;
        
        do
        {
            remainingCount = remainingEdges.Count;
            // Scans backwards and takes the first match only, so when several edges touch nextNode
            // the highest-index one wins. The result is an ordering, not a search over all
            // branches.
            for (var index = remainingEdges.Count - 1; index >= 0; index--)
            {
                var edge = remainingEdges[index];
                
                if (!edge.GetNodes().Contains(nextNode))
                {
                    continue;
                }
                
                validEdges.Add(edge);
                // Crosses the edge to its other node. For an edge whose start and end are equal
                // this returns the same node.
                nextNode = edge.StartNode == nextNode ? edge.EndNode : edge.StartNode;
                remainingEdges.RemoveAt(index);
                break;
            }
        }
        while (remainingCount != remainingEdges.Count); // loop as long as a node is found, break if no node was found.

        // Leftover edges mean the set is disconnected from the walk or branches, so it is not one
        // path.
        if (remainingEdges.Count > 0)
        {
            return false;
        }

        path = validEdges;
        return true;
    }

    private static Point? GetSharingNode(Edge edgeA, Edge edgeB)
    {
        // Start nodes are tested before end nodes. When two edges share both nodes, the start node
        // of edgeA is returned.
        if (edgeA.StartNode == edgeB.StartNode ||
            edgeA.StartNode == edgeB.EndNode)
        {
            return edgeA.StartNode;
        }

        if (edgeA.EndNode == edgeB.EndNode ||
            edgeA.EndNode == edgeB.StartNode)
        {
            return edgeA.EndNode;
        }

        return null;
    }

    /// <inheritdoc />
    public IEnumerator<Edge> GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    /// <inheritdoc />
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _items.GetEnumerator();
    }
}
