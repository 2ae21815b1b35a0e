using System;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// This event argument is delivered when a child node was removed from a node of the tree.
    /// The <see cref="TreeNodeArgument{T}.Sender"/> identifies the removed node.
    /// </summary>
    /// <typeparam name="T">Type of the tree node data.</typeparam>
    public sealed class RemoveChildTreeNodeArgument<T> : TreeNodeArgument<T> where T : class {
        /// <summary>
        /// Sender is the detached child, whose Parent is already null when this is raised;
        /// removedFrom carries the former parent.
        /// </summary>
        public RemoveChildTreeNodeArgument(TreeNode<T> sender, TreeNode<T> removedFrom) : base(sender) {
            RemovedFrom = removedFrom ?? throw new ArgumentNullException(nameof(removedFrom));
        }

        /// <summary>
        /// The tree node from which the child was being removed.
        /// </summary>
        public TreeNode<T> RemovedFrom { get; }
    }
}
