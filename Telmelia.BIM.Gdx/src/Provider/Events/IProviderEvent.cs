namespace Telmelia.BIM.Gdx.Provider.Events
{
    /// <summary>
    /// One change of a node's part that the model provider publishes (add, remove, update).
    /// </summary>
    public interface IProviderEvent
    {
    }
}
