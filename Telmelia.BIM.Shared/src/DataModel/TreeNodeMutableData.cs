using System;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// Container that allows the provided node data to be changed.
    /// </summary>
    /// <typeparam name="T">The type of the held data. The data must be a reference type.
    /// Changing the data, <see cref="TreeNodeArgument{T}"/>
    /// notifications are generated.</typeparam>
    public sealed class TreeNodeMutableData<T> where T : class {
        /// <summary>
        /// Starts as null until the first assignment, so the first notice carries a null OldData.
        /// </summary>
        private T _data;

        /// <summary>
        /// The tree note which holds this mutable data.
        /// </summary>
        public TreeNode<T> TreeNode { get; }

        /// <summary>
        /// Stores mutable data which generates <see cref="ChangedTreeNodeMutableDataArgument{T}"/>
        /// notifications when the data is changed.
        /// It's important, that the data must not be null.
        /// </summary>
        public T Data {
            get => _data;
            // The notice is raised even when the new value equals the old one.
            set {
                var oldData = _data;
                // The field is assigned before the null check in the argument constructor runs, so
                // a null value is stored even though the setter then throws.
                _data = value;
                var arguments = new ChangedTreeNodeMutableDataArgument<T>(this, oldData, _data);
                TreeNode.NotifySubscriber(arguments);
            }
        }

        public TreeNodeMutableData(TreeNode<T> treeNode) {
            TreeNode = treeNode ?? throw new ArgumentNullException(nameof(treeNode));
        }
    }
}
