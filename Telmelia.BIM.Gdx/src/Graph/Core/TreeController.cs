namespace Telmelia.BIM.Gdx.Graph.Core
{
    using System;
    using System.Collections.Generic;
    using Visitors;

    /// <summary>
    /// Represents a tree controller capable of tracking a parent and children node collection
    /// of a specific node.
    /// </summary>
    public sealed class TreeController : OwnedContainer<Node>
    {
        public TreeController(Node owner)
            : base(owner)
        {
            // The callback is the only place a node's parent is assigned, keeping Parent in step
            // with the children collections.
            Children = new NodeCollection(Owner, (target, newParent) =>
            {
                target.Controller.Parent = newParent;
            });
        }

        public Node Parent { get; private set; }
        /// <summary>
        /// Walks parents recursively; a node without a parent is its own root.
        /// </summary>
        public Node Root => Parent?.Controller.Root ?? Owner;
        public NodeCollection Children { get; }

        /// <summary>
        /// Gathers descendants of this node, using a recursive algorithm.
        /// </summary>
        public IEnumerable<Node> Descendants => new NodeCollector(node => node != Owner, false)
            .Collect(Owner);

        /// <summary>
        /// Gathers the current node in tree along with any descendants. Recursive algorithm is
        /// used to establish graph scope.
        /// </summary>
        public IEnumerable<Node> Tree => new NodeCollector(node => true, false).Collect(Owner);

        /// <summary>
        /// Represents the path between this node and the transitive parent. The order is
        /// from root to instance.
        /// </summary>
        public IEnumerable<Node> Path
        {
            get
            {
                var nodes = new List<Node>();
                // Parents are visited before the node itself, so the list runs from root to this
                // node.
                TraverseDown<Node>(node => nodes.Add(node));
                return nodes;
            }
        }

        /// <summary>
        /// Represents the generation along the graph, starting from zero.
        /// </summary>
        public uint Generation
        {
            get
            {
                // Counts every node from here to the root inclusive; a root counts 1 and yields
                // generation 0.
                uint i = 0;
                TraverseUp<Node>(n => i++);
                // The count is never zero because the owner is always visited.
                return i - 1;
            }
        }

        /// <summary>
        /// Represents upwards traversal of the node tree.
        /// </summary>
        public void TraverseUp<T>(Action<T> action) where T : class
        {
            if (action == null)
            {
                return;
            }

            // Nodes not of type T are skipped but traversal still continues upward.
            if (Owner is T casted)
            {
                action(casted);
            }

            Owner.Controller.Parent?.Controller.TraverseUp(action);
        }

        /// <summary>
        /// Represents downwards traversal of the node tree.
        /// </summary>
        public void TraverseDown<T>(Action<T> action) where T : class
        {
            if (action == null)
            {
                return;
            }

            // Recursing before acting makes the root receive the action first.
            Owner.Controller.Parent?.Controller.TraverseDown(action);

            if (Owner is T casted)
            {
                action(casted);
            }
        }
    }
}
