using System;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// This event argument is delivered when a node of the tree received a new child note.
    /// The <see cref="TreeNodeArgument{T}.Sender"/> identifies the newly added node.
    /// </summary>
    /// <typeparam name="T">Type of the tree node data.</typeparam>
    public sealed class AddChildTreeNodeArgument<T> : TreeNodeArgument<T> where T : class {
        /// <summary>
        /// Sender is the new child node; addedTo is its parent and must not be null.
        /// </summary>
        public AddChildTreeNodeArgument(TreeNode<T> sender, TreeNode<T> addedTo) : base(sender) {
            AddedTo = addedTo ?? throw new ArgumentNullException(nameof(addedTo));
        }

        /// <summary>
        /// The tree node to which the new child was added to.
        /// </summary>
        public TreeNode<T> AddedTo { get; }
    }
}
