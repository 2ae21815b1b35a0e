using Telmelia.BIM.Gdx.Core.Op;

namespace Telmelia.BIM.Gdx.Core
{
    /// <summary>
    /// Interface for a atomic operation.
    /// </summary>
    public interface ISupportsOperationScope
    {
        /// <summary>
        /// Starts a new operation.
        /// </summary>
        /// <param name="behavior">The behavior of the operation.</param>
        /// <returns>A disposable scope which complies on disposal.</returns>
        IOperationScope AcquireOperationScope(OperationBehavior behavior);
    }
}
