namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    /// <summary>
    ///     Node payload, just a memory index.
    /// </summary>
    public sealed class ProfileMemory : NodePayload
    {
    }
}
