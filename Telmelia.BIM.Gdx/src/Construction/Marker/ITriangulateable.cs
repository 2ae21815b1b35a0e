namespace Telmelia.BIM.Gdx.Construction.Marker
{
    /// <summary>
    /// Marker interface for payloads whose geometry is a tessellated mesh (profiles, glass panes).
    /// </summary>
    public interface ITriangulateable
    {
    }
}
