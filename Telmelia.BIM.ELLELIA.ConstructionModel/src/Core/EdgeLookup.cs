using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Provides a collection which can be queried for edges based on nodes.
/// </summary>
public sealed class EdgeLookup : IReadOnlyCollection<Edge>
{
    private readonly bool _allowReverseLookup;
    /// <summary>
    /// Edges are keyed by string over their node coordinates; with reverse lookup each edge is
    /// stored under two keys.
    /// </summary>
    private readonly Dictionary<string, Edge> _lookup = new();

    /// <summary>
    /// Constructs an instance of <see cref="EdgeLookup"/>.
    /// </summary>
    /// <param name="allowReverseLookup">The value indicating whether reverse lookup (meaning the edges nodes will be
    /// reversed) is allowed.</param>
    public EdgeLookup(bool allowReverseLookup = false)
    {
        _allowReverseLookup = allowReverseLookup;
    }

    /// <summary>
    /// Adds an edge to the collection.
    /// </summary>
    /// <param name="edge">The edge to add.</param>
    public void Add(Edge edge)
    {
        if (edge == null)
        {
            throw new ArgumentNullException(nameof(edge));
        }
        
        var key = GetKey(edge.StartNode, edge.EndNode);
        // Dictionary.Add throws on a duplicate key, so adding a second edge with the same nodes,
        // or the reversed nodes when reverse lookup is on, fails.
        _lookup.Add(key, edge);
        
        if (_allowReverseLookup)
        {
            var reverseKey = GetKey(edge.EndNode, edge.StartNode);
            // If this second Add throws, the forward key is already stored and stays.
            _lookup.Add(reverseKey, edge);
        }
    }

    /// <summary>
    /// Tries to get the value between the given nodes.
    /// </summary>
    /// <param name="startNode">The start node.</param>
    /// <param name="endNode">The end node.</param>
    /// <param name="edge">When this method returns, contains the edge that was found; otherwise, <see langword="null"/>. This parameter is uninitialized.</param>
    /// <returns><see langword="true"/> if edge was found; otherwise <see langword="false"/>.</returns>
    public bool TryGetValue(Point startNode, Point endNode, out Edge? edge)
    {
        var key = GetKey(startNode, endNode);
        return _lookup.TryGetValue(key, out edge);
    }
    
    /// <summary>
    /// Removes an edge from the collection based on the nodes.
    /// </summary>
    /// <param name="startNode">The start node.</param>
    /// <param name="endNode">The end node.</param>
    public void Remove(Point startNode, Point endNode)
    {
        var key = GetKey(startNode, endNode);
        // Removing an absent key is ignored, so removing unknown nodes is a no-op.
        _lookup.Remove(key);

        if (_allowReverseLookup)
        {
            var reverseKey = GetKey(endNode, startNode);
            _lookup.Remove(reverseKey);
        }
    }

    /// <summary>
    /// Clears the collections.
    /// </summary>
    public void Clear()
    {
        _lookup.Clear();
    }
    
    /// <inheritdoc />
    public int Count => _lookup.Values.Distinct().Count();

    private static string GetKey(Point nodeA, Point nodeB)
    {
        // The separator keeps coordinates apart: (1,23) to (4,5) gives "1|23|4|5", which cannot
        // collide with (12,3).
        return $"{nodeA.X}|{nodeA.Y}|{nodeB.X}|{nodeB.Y}";
    }
    
    /// <inheritdoc />
    public IEnumerator<Edge> GetEnumerator()
    {
        // With reverse lookup each edge is stored under two keys but enumerated once.
        return _lookup.Values.Distinct().GetEnumerator();
    }

    /// <inheritdoc />
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
