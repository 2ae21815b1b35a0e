/*
 * Event arguments reporting an axis change on a payload, also tagged with the geometry-change
 * marker interface.
 */
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Construction.Events
{
    public sealed class AxisChangedEvent : PayloadEventArguments, IGeometryChangeMarker
    {
        public AxisChangedEvent(NodePayload affected) : base(affected)
        {
        }
    }
}
