using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Generic payload type for nodes.
    /// Additional information can be added later.
    /// </summary>
    public sealed class GenericNodePayload : NodePayload
    { }
}
