/*
 * Stores the children of one owner node, keyed by unique identifier. A callback supplied by the
 * owner keeps each child's parent link in step. Adding a node first detaches it from its current
 * parent's children, then stores it and passes the owner to the callback as the new parent. Every
 * removal path passes null instead. TreeController creates one collection per node, with a
 * callback that sets the child's Parent.
 */
namespace Telmelia.BIM.Gdx.Graph.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a collection of nodes. All of them share the same owner.
    /// </summary>
    public sealed class NodeCollection : OwnedContainer<Node>, ICollection<Node>
    {
        private readonly Dictionary<Guid, Node> _nodes = new Dictionary<Guid, Node>();
        /// <summary>
        /// Called with the child and its new parent after each add and each removal. It is how this
        /// collection updates a node's Parent.
        /// </summary>
        private readonly Action<Node, Node> _shadowedParentAccess;

        public NodeCollection(Node owner, Action<Node, Node> shadowedParentAccess)
            : base(owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _shadowedParentAccess = shadowedParentAccess ??
                                    throw new ArgumentNullException("shadowedParentAccess");
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return _nodes.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() 
        {
            return GetEnumerator();
        }

        public void Add(Node item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Detaching first keeps a node in only one children collection. If the item is already
            // in this collection, this call removes it and the next line adds it back.
            item.Controller.Parent?.Controller.Children.Remove(item);
            // Throws ArgumentException when a node with the same identifier is already stored. By
            // then the item has already been detached from its old parent.
            _nodes.Add(item.UniqueIdentifier, item);
            _shadowedParentAccess(item, Owner);
        }

        public bool Remove(Node item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return Remove(item.UniqueIdentifier);
        }

        public bool Remove(Guid id)
        {
            if (!_nodes.TryGetValue(id, out var node))
            {
                return false;
            }

            _nodes.Remove(id);
            _shadowedParentAccess(node, null);
            return true;
        }

        public void Remove(Predicate<Node> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            // Matches are copied to an array first, because removing entries from the dictionary
            // while enumerating its values would fail.
            var removedNodes = _nodes.Values.Where(predicate.Invoke).ToArray();
            foreach (var removedNode in removedNodes)
            {
                _nodes.Remove(removedNode.UniqueIdentifier);
                _shadowedParentAccess(removedNode, null);
            }
        }

        public void Clear()
        {
            // Each pass removes the first remaining entry through Remove(Guid), so the callback
            // clears the Parent of every node.
            while (_nodes.Any())
            {
                // Cannot simply clear data structures as we have to notify about
                // shadowed parent access.
                Remove(_nodes.First().Value.UniqueIdentifier);
            }
        }

        public bool Contains(Node item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return _nodes.ContainsKey(item.UniqueIdentifier);
        }

        public bool Contains(Guid id)
        {
            return _nodes.ContainsKey(id);
        }

        void ICollection<Node>.CopyTo(Node[] array, int arrayIndex)
        {
            _nodes.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an identifier that is not stored. Contains(Guid) checks
        /// first without throwing.
        /// </summary>
        public Node this[Guid id] => _nodes[id];
        public int Count => _nodes.Count;
        bool ICollection<Node>.IsReadOnly => true;
    }
}
