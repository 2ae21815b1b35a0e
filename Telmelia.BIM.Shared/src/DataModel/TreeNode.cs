using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// A generic tree structure which can subscribed (using the <see cref="IObservable{T}"/>) for changes.
    /// </summary>
    /// <typeparam name="T">The type of the tree data. The type must be a reference type.</typeparam>
    public sealed class TreeNode<T> : IReadOnlyList<TreeNode<T>>, IUniqueIdentifiable, ICloneable, IObservable<TreeNodeArgument<T>> where T : class {
        /// <summary>
        /// Only AddChild and RemoveChild change this list, which keeps every child's Parent equal
        /// to this node.
        /// </summary>
        private readonly List<TreeNode<T>> _children = new List<TreeNode<T>>();
        private readonly ObserverManager<TreeNodeArgument<T>> _observerManager = new ObserverManager<TreeNodeArgument<T>>();

        /// <summary>
        /// Creates a new tree node storing the provided <paramref name="data"/> object given as parameter.
        /// </summary>
        /// <param name="data">Object that should be stored in the node.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="data"/> is null.</exception>
        public TreeNode(T data) => Data = data ?? throw new ArgumentNullException(nameof(data));

        /// <summary>
        /// Unique identifier of the tree node, which can be used to cross reference between nodes.
        /// </summary>
        public Guid UniqueIdentifier { get; } = Guid.NewGuid();

        /// <summary>
        /// The parent of this node, or null when the node has no parent.
        /// The parent is set by <see cref="AddChild"/> and reset by <see cref="RemoveChild"/>.
        /// </summary>
        public TreeNode<T> Parent { get; private set; }

        /// <summary>
        /// Data of the tree node.
        /// </summary>
        public T Data { get; }

        /// <summary>
        /// Adds a new child note storing the provided <paramref name="data"/> to this node.
        /// The parent node of the new child is set to this node.
        /// Adding a child node causes an notification to be fired,
        /// which can be subscribed by the <see cref="IObservable{T}"/>.
        /// </summary>
        /// <param name="data">Data of the new node, which must not be null.</param>
        /// <returns>The new child node.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="data"/> is null.</exception>
        public TreeNode<T> AddChild(T data) {
            if(data is null)
                throw new ArgumentNullException(nameof(data));

            // Parent is set before the add notice so subscribers already see the link.
            var child = new TreeNode<T>(data) {
                Parent = this
            };

            _children.Add(child);
        
            NotifySubscriber(new AddChildTreeNodeArgument<T>(child, this));

            return child;
        }

        /// <summary>
        /// Removes the children from this node storing the provided <paramref name="child"/> to (if it exists).
        /// A note which is successfully removed from the parent node will be resetted to a tree node without
        /// parent.
        /// Removing a child node causes an notification to be fired,
        /// which can be subscribed by the <see cref="IObservable{T}"/>.
        /// </summary>
        /// <param name="child">The child node which should be removed. Nested children aren't removed.</param>
        /// <returns>True, when the node was successfully removed, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="child"/> is null.</exception>
        public bool RemoveChild(TreeNode<T> child) {
            if(child is null)
                throw new ArgumentNullException(nameof(child));

            // Only direct children are removed; a node that is not a child returns false without a
            // notice.
            if(!_children.Remove(child))
                return false;

            // The parent is captured before it is reset, because the notice must still name it.
            var oldParent = child.Parent;
            child.Parent = null;

            NotifySubscriber(new RemoveChildTreeNodeArgument<T>(child, oldParent));

            return true;
        }

        /// <summary>
        /// Erases all children from this node.
        /// Removing all child node cause notifications to be fired.
        /// </summary>
        public void ClearChildren() {
            // Iterates over a copy, since RemoveChild changes the list being walked.
            foreach(var child in _children.ToList())
                RemoveChild(child);
        }

        /// <summary>
        /// Erases all children, grand children, etc. from this node.
        /// Removing all child node cause notifications to be fired.
        /// </summary>
        public void ClearChildrenRecursive() => ClearChildrenRecursive(this);

        private static void ClearChildrenRecursive(TreeNode<T> node) {
            // Clears descendants bottom-up, so notices for grandchildren are raised before those
            // for their parents.
            foreach(var child in node)
                ClearChildrenRecursive(child);

            node.ClearChildren();
        }

        /// <summary>
        /// Gets the child node at the specified index.
        /// </summary>
        /// <param name="index">Index of the child node.</param>
        /// <returns>The found child at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the <paramref name="index"/> is
        /// smaller than zero or larger than the maximal number of children.</exception>
        public TreeNode<T> this[int index] {
            get {
                if(index < 0 || index >= _children.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));

                return _children[index];
            }
        }

        /// <summary>
        /// The number of children of this node.
        /// </summary>
        public int Count => _children.Count;

        /// <summary>
        /// Gets an enumerator of all direct children of this <see cref="TreeNode{T}"/>.
        /// </summary>
        /// <returns>An enumerator iterating over all direct children.</returns>
        public IEnumerator<TreeNode<T>> GetEnumerator() => _children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Creates a deep copy of this <see cref="TreeNode{T}"/> and all children, grand children, etc.
        /// The <see cref="Parent"/> of the returned result is always <code>null</code>.
        /// </summary>
        /// <returns>A deep copy of this <see cref="TreeNode{T}"/> and all children, grand children, etc.</returns>
        public TreeNode<T> Clone() {
            // Only the node structure is deep-copied; Data references are shared with the source.
            // The clone has new identifiers and no subscribers.
            var result = new TreeNode<T>(Data);
            TransferChildrenRecursive(result);
            return result;
        }

        /// <summary>
        /// Transfer a deep copy of all children, grand children, etc. to the <paramref name="target"/>.
        /// The transfer is a deep copy, meaning all nested children, grand children, etc.
        /// are cloned.
        /// </summary>
        /// <param name="target">The target which should receive a deep copy of all children,
        /// grand children, etc.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="target"/> is null.</exception>
        public void TransferChildrenRecursive(TreeNode<T> target) {
            if(target is null)
                throw new ArgumentNullException(nameof(target));

            // The copies are appended to the target's existing children, and each addition raises
            // a notice on the target and its ancestors.
            TransferChildrenRecursive(this, target);
        }

        private static void TransferChildrenRecursive(TreeNode<T> fromNode, TreeNode<T> toNode) {
            foreach(var child in fromNode)
                TransferChildrenRecursive(child, toNode.AddChild(child.Data));
        }

        /// <summary>
        /// Collects this node and all parents recursively, starting with this node.
        /// </summary>
        /// <returns>Returns an enumeration of parent tree nodes.</returns>
        public IEnumerable<TreeNode<T>> CollectParentsRecursive() => CollectParentsRecursive(this);

        /// <summary>
        /// Yields this node first, then the parents up to the root.
        /// </summary>
        private static IEnumerable<TreeNode<T>> CollectParentsRecursive(TreeNode<T> node) {
            yield return node;

            if(node.Parent is null)
                yield break;

            foreach(var parent in CollectParentsRecursive(node.Parent))
                yield return parent;
        }

        /// <summary>
        /// Collects the Data of all parents recursively.
        /// </summary>
        /// <returns>Returns an enumeration of parent data.</returns>
        public IEnumerable<T> CollectParentsDataRecursive() =>
            CollectParentsRecursive().Select(parent => parent.Data);

        /// <summary>
        /// Collects this node and all children recursively in a depth first manner.
        /// </summary>
        /// <returns>Returns an enumeration of child tree nodes.</returns>
        public IEnumerable<TreeNode<T>> CollectChildrenRecursive() => CollectChildrenRecursive(this);

        /// <summary>
        /// Pre-order depth-first walk: a node is yielded before its subtree.
        /// </summary>
        private static IEnumerable<TreeNode<T>> CollectChildrenRecursive(TreeNode<T> node) {
            yield return node;

            foreach(var child in node)
                foreach(var grandChild in CollectChildrenRecursive(child))
                    yield return grandChild;
        }

        /// <summary>
        /// Collects the Data of all children recursively.
        /// </summary>
        /// <returns>Returns an enumeration of child data.</returns>
        public IEnumerable<T> CollectChildrenDataRecursive() =>
            CollectChildrenRecursive().Select(child => child.Data);

        /// <summary>
        /// Collects all paths from this node to its leaves. A path is a list of nested nodes starting
        /// with a node and ending at a leaf.
        /// </summary>
        /// <returns>Returns an enumeration of paths.</returns>
        public IEnumerable<IReadOnlyList<TreeNode<T>>> CollectPathsRecursive() =>
            CollectPathsRecursive(this, new Stack<TreeNode<T>>());

        /// <summary>
        /// A single stack is shared by the whole walk; each yielded path is a root-first snapshot
        /// taken with Reverse, so later pushes do not alter it.
        /// </summary>
        private static IEnumerable<IReadOnlyList<TreeNode<T>>> CollectPathsRecursive(TreeNode<T> node, Stack<TreeNode<T>> path) {
            if(node is null)
                throw new ArgumentNullException(nameof(node));
            
            if(path is null)
                throw new ArgumentNullException(nameof(path));

            path.Push(node);

            // Only leaves produce a path; a node without children yields a single path holding
            // just itself.
            if(!node.Any())
                yield return path.Reverse().ToList();

            foreach(var childNode in node)
                foreach(var childPath in CollectPathsRecursive(childNode, path))
                    yield return childPath;

            // The pop runs only once the caller enumerates to the end; stopping early leaves the
            // stack unpopped, which is harmless because each call creates a new stack.
            path.Pop();
        }

        /// <summary>
        /// Collects the Data of all paths from this node to its leaves. A path is a list of nested nodes starting
        /// with a node and ending at a leaf using the node's Data.
        /// </summary>
        /// <returns>Returns an enumeration of paths.</returns>
        public IEnumerable<IReadOnlyList<T>> CollectPathsDataRecursive() =>
            CollectPathsRecursive().Select(path => path.Select(child => child.Data).ToList());

        /// <summary>
        /// Call this method to inform the subscribers of this node and of all its parents due
        /// changes made to the <paramref name="notifications"/>.
        /// </summary>
        /// <param name="notifications">All changes for the tree which needs to be notified.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="notifications"/> is null.</exception>
        public void NotifySubscriber(params TreeNodeArgument<T>[] notifications) {
            if(notifications is null)
                throw new ArgumentNullException(nameof(notifications));

            // An empty array raises nothing and does not propagate to the parents.
            if(notifications.Length <= 0)
                return;

            foreach(var notification in notifications)
                _observerManager.OnNext(notification);

            // OnCompleted is sent after every batch, not only once per node lifetime.
            _observerManager.OnCompleted();

            // Bubbles the same arguments up to every ancestor, so a root subscriber sees changes
            // anywhere below it.
            Parent?.NotifySubscriber(notifications);
        }

        public IDisposable Subscribe(IObserver<TreeNodeArgument<T>> observer) {
            if(observer is null)
                throw new ArgumentNullException(nameof(observer));

            return _observerManager.Subscribe(observer);
        }
    }
}
