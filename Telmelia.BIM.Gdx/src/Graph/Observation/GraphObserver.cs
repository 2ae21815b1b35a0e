using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Graph.Events;

namespace Telmelia.BIM.Gdx.Graph.Observation
{
    /// <summary>
    /// Base of the observers of the scene graph. The events a sender raises together arrive
    /// between one <see cref="BeginHandleEvent"/> and its <see cref="EndHandleEvent"/>, one
    /// <see cref="OnEvent"/> call each.
    /// </summary>
    public abstract class GraphObserver
    {
        /// <summary>
        /// Opens the handling of the events raised by <paramref name="sender"/>.
        /// </summary>
        protected virtual void BeginHandleEvent(Node sender)
        {
        }

        /// <summary>
        /// Closes the handling opened by <see cref="BeginHandleEvent"/>.
        /// </summary>
        protected virtual void EndHandleEvent(Node sender)
        {
        }

        protected abstract void OnEvent(GraphEventArgs args);
    }
}
