/*
 * Event arguments reporting a coating change on a payload; unlike axis changes, it carries no
 * geometry-change marker.
 */
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Construction.Events
{
    public sealed class CoatingChangedEvent : PayloadEventArguments
    {
        public CoatingChangedEvent(NodePayload affected) : base(affected)
        {
        }
    }
}
