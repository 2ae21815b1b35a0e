using System;
using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Graph.Events.EventArgs
{
    /// <summary>
    /// Base of the graph events that concern a node.
    /// </summary>
    public abstract class NodeEventArguments
    {
        protected NodeEventArguments(Node affected)
        {
            Affected = affected ?? throw new ArgumentNullException(nameof(affected));
        }

        /// <summary>
        /// The node the event is about; the provider updates the displayable nodes of its tree.
        /// </summary>
        public Node Affected { get; }

        public override string ToString() => $"{GetType().Name}: {Affected}";
    }
}
