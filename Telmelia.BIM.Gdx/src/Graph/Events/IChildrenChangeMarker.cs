using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Graph.Events
{
    /// <summary>
    /// Utility marker interface for when the children changes.
    /// </summary>
    public interface IChildrenChangeMarker
    {
        /// <summary>
        /// The child node that the change refers to.
        /// </summary>
        Node Child { get; }
    }
}
