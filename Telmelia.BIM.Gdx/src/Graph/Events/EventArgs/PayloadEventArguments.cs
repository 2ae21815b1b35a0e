using System;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Graph.Events.EventArgs
{
    /// <summary>
    /// Base of the graph events that concern a node's payload (its geometry, axis, coating,
    /// transformation).
    /// </summary>
    public abstract class PayloadEventArguments
    {
        protected PayloadEventArguments(NodePayload affected)
        {
            Affected = affected ?? throw new ArgumentNullException(nameof(affected));
        }

        /// <summary>
        /// The payload the event is about; its owner node leads to the nodes to update.
        /// </summary>
        public NodePayload Affected { get; }

        public override string ToString() => $"{GetType().Name}: {Affected}";
    }
}
