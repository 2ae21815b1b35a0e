using System;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// This argument informs all subscribers about a changed data object.
    /// The change is owned by the node where the <see cref="TreeNodeArgument{T}.Sender"/> refers to.
    /// The <see cref="OldData"/> contains the previous node data object.
    /// The <see cref="NewData"/> property contains the new node data object.
    /// </summary>
    /// <typeparam name="T">Type of the node data.</typeparam>
    public sealed class ChangedTreeNodeMutableDataArgument<T> : TreeNodeArgument<T> where T : class {
        /// <summary>
        /// OldData may be null, for example on the first assignment; NewData must not be null. A
        /// null sender throws before the base check runs.
        /// </summary>
        public ChangedTreeNodeMutableDataArgument(TreeNodeMutableData<T> sender, T oldData, T newData) : base(sender.TreeNode) {
            OldData = oldData;
            NewData = newData ?? throw new ArgumentNullException(nameof(newData));
        }

        public T OldData { get; }

        public T NewData { get; }
    }
}
