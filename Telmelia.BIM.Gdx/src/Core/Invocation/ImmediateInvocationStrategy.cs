using System;

namespace Telmelia.BIM.Gdx.Core.Invocation
{
    /// <summary>
    /// An invocation strategy which invokes immediately on the current thread.
    /// </summary>
    /// <typeparam name="T">The type of data submitted for invocation.</typeparam>
    public sealed class ImmediateInvocationStrategy<T> : InvocationStrategyBase<T>
    {
        /// <summary>
        /// Called synchronously on the caller's thread, once for each item.
        /// </summary>
        private readonly RefAction<T> _consumer;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="consumer">The action to invoke.</param>
        public ImmediateInvocationStrategy(RefAction<T> consumer)
        {
            _consumer = consumer ?? throw new ArgumentNullException(nameof(consumer));
        }

        /// <summary>
        /// The consumer receives the parameter copy by ref, so its changes do not reach the caller.
        /// </summary>
        protected override void EnqueueHard(T data)
        {
            try
            {
                _consumer.Invoke(ref data);
            }
            catch (Exception e)
            {
                // Exceptions go to OnException instead of to the caller of Enqueue. Without a
                // subscriber they are dropped.
                Throw(e);
            }
        }
    }
}
