/*
 * Event arguments reporting a geometry change on a payload, tagged with the geometry-change marker
 * interface.
 */
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Construction.Events
{
    public sealed class GeometryChangedEvent : PayloadEventArguments, IGeometryChangeMarker
    {
        public GeometryChangedEvent(NodePayload affected) : base(affected)
        {
        }
    }
}
