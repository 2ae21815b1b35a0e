namespace Telmelia.BIM.Gdx.Construction.Events
{
    /// <summary>
    /// Marker interface for events that change the geometry of a node, so that it is tessellated
    /// again.
    /// </summary>
    public interface IGeometryChangeMarker
    {
    }
}
