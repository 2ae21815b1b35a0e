/*
 * Accepts data items for invocation, can be suspended, and reports invocation failures through
 * OnException.
 */
using System;

namespace Telmelia.BIM.Gdx.Core.Invocation
{
    /// <summary>
    /// Response strategy interface.
    /// </summary>
    public interface IInvocationStrategy<in T> : ISuspendable
    {
        void Enqueue(T data);
        event Action<IInvocationStrategy<T>, Exception> OnException;
    }
}
