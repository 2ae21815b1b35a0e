/*
 * Event arguments for a section change, raised for a Node rather than a payload and tagged with
 * the geometry-change marker.
 */
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Graph.Events.EventArgs;

namespace Telmelia.BIM.Gdx.Construction.Events
{
    public sealed class SectionChangedNodeEvent : NodeEventArguments, IGeometryChangeMarker
    {
        public SectionChangedNodeEvent(Node affected) : base(affected)
        {
        }
    }
}
