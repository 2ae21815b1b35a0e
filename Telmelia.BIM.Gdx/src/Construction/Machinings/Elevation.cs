namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    /// <summary>
    ///     Node payload. Marks a cut that should remain visible in the model (e.g., sky light opening edge).
    /// </summary>
    public sealed class Elevation : NodePayload
    {
    }
}
