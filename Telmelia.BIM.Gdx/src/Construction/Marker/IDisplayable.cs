namespace Telmelia.BIM.Gdx.Construction.Marker
{
    /// <summary>
    /// Marker interface for payloads that are shown in a view; the model provider publishes only
    /// these.
    /// </summary>
    public interface IDisplayable
    {
    }
}
