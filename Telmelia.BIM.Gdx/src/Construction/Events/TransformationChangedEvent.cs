/*
 * Event arguments reporting a transformation change on a payload; it carries no geometry-change
 * marker interface.
 */
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Construction.Events
{
    public sealed class TransformationChangedEvent : PayloadEventArguments
    {
        public TransformationChangedEvent(NodePayload affected) : base(affected)
        {
        }
    }
}
