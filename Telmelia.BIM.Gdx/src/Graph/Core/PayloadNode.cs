using System;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Graph.Core
{
    /// <summary>
    /// A node built for its payload; see <see cref="PayloadNode{T}"/> for the typed form.
    /// </summary>
    public abstract class PayloadNode : Node
    {
        protected PayloadNode(Guid uniqueIdentifier, NodePayload payload)
            : base(uniqueIdentifier, payload)
        {
        }
    }

    /// <summary>
    /// A node whose payload is known by type, so callers reach it without casting.
    /// </summary>
    /// <typeparam name="T">The payload type.</typeparam>
    public class PayloadNode<T> : PayloadNode where T : NodePayload
    {
        public PayloadNode(Guid uniqueIdentifier, T payload)
            : base(uniqueIdentifier, payload)
        {
        }

        public new T Payload => (T)base.Payload;
    }
}
