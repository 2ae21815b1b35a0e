using System;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// The tree node argument informs all subscribers due changes to one specific node within the tree.
    /// The <see cref="Sender"/> identifies the node owner of the change.
    /// </summary>
    /// <typeparam name="T">The data type of the tree node.</typeparam>
    public abstract class TreeNodeArgument<T> where T : class {
        /// <summary>
        /// Every notice names a node; null throws.
        /// </summary>
        protected TreeNodeArgument(TreeNode<T> sender) {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        /// <summary>
        /// The owner of this change.
        /// </summary>
        public TreeNode<T> Sender { get; }
    }
}
