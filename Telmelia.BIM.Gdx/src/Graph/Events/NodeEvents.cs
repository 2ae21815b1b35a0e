using System;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Graph.Events
{
    /// <summary>
    /// A child was added to the affected node.
    /// </summary>
    public sealed class AddNodeEvent : NodeEventArguments, IChildrenChangeMarker
    {
        public AddNodeEvent(Node affected, Node child) : base(affected)
        {
            Child = child ?? throw new ArgumentNullException(nameof(child));
        }

        public Node Child { get; }
    }

    /// <summary>
    /// A child was removed from the affected node.
    /// </summary>
    public sealed class RemoveNodeEvent : NodeEventArguments, IChildrenChangeMarker
    {
        public RemoveNodeEvent(Node affected, Node child) : base(affected)
        {
            Child = child ?? throw new ArgumentNullException(nameof(child));
        }

        public Node Child { get; }
    }

    /// <summary>
    /// The affected node changed in a way no narrower event names; receivers rebuild it entirely.
    /// </summary>
    public sealed class GenericUpdateNodeEvent : NodeEventArguments
    {
        public GenericUpdateNodeEvent(Node affected) : base(affected)
        {
        }
    }
}
