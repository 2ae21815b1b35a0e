using System;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Graph.Core
{
    /// <summary>
    /// A node of the scene graph. It carries a payload (what the node is: a profile, a glass, a
    /// cut...) and a tree controller holding its parent and children.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// A node without own content; it gets a <see cref="GenericNodePayload"/> so that its
        /// matrix still takes part in the world matrices below it.
        /// </summary>
        public Node(Guid uniqueIdentifier)
            : this(uniqueIdentifier, new GenericNodePayload())
        {
        }

        /// <summary>
        /// The payload's owner is set to this node.
        /// </summary>
        public Node(Guid uniqueIdentifier, NodePayload payload)
        {
            UniqueIdentifier = uniqueIdentifier;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
            Payload.Owner = this;
            Controller = new TreeController(this);
        }

        /// <summary>
        /// Children are keyed by this identifier in their parent's collection.
        /// </summary>
        public Guid UniqueIdentifier { get; }

        /// <summary>
        /// The same value as <see cref="UniqueIdentifier"/>.
        /// </summary>
        public Guid Id => UniqueIdentifier;

        public TreeController Controller { get; }

        public NodePayload Payload { get; }

        public override string ToString() => $"{GetType().Name} {UniqueIdentifier:B} ({Payload.GetType().Name})";
    }
}
