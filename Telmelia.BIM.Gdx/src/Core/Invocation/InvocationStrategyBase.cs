using System;
using System.Collections.Concurrent;

namespace Telmelia.BIM.Gdx.Core.Invocation
{
    /// <summary>
    /// An invocation strategy deciding on when and how to invoke action(s) with data.
    /// The generic type should be compact (value type).
    /// </summary>
    public abstract class InvocationStrategyBase<T> : IInvocationStrategy<T>
    {
        /// <summary>
        /// Accumulated data missed while suspended.
        /// </summary>
        private readonly ConcurrentQueue<T> _suspendedData = new ConcurrentQueue<T>();

        /// <summary>
        /// A plain field with no synchronization against Enqueue.
        /// </summary>
        private bool _isSuspended;

        /// <summary>
        /// This method should be implemented by the child class to do the actual invocation once data has been passed internally.
        /// </summary>
        /// <param name="data">The data passed.</param>
        protected abstract void EnqueueHard(T data);

        /// <see cref="ISuspendable.IsSuspended"/>
        public bool IsSuspended
        {
            get => _isSuspended;
            // Resuming replays everything queued while suspended, in arrival order, before the
            // setter returns.
            set
            {
                _isSuspended = value;

                if (!_isSuspended)
                {
                    FlushSuspended();
                }
            }
        }

        /// <summary>
        /// Empties the suspended data quene, sending it to real invocation.
        /// </summary>
        private void FlushSuspended()
        {
            // Drains until the queue is empty, so items queued during the drain are also
            // delivered.
            while (_suspendedData.TryDequeue(out var data))
            {
                EnqueueHard(data);
            }
        }


        /// <summary>
        /// Throws an exception by invoking <see cref="OnException"/>.
        /// This method is supposed to be used by child classes.
        /// </summary>
        /// <param name="e">The exception to throw.</param>
        protected void Throw(Exception e)
        {
            // Without subscribers the exception is discarded.
            OnException?.Invoke(this, e);
        }

        /// <see cref="IInvocationStrategy{T}.Enqueue"/>
        public void Enqueue(T data)
        {
            // While suspended, data is only buffered. Nothing reaches EnqueueHard until
            // IsSuspended is set to false.
            if (IsSuspended)
            {
                _suspendedData.Enqueue(data);
                return;
            }

            EnqueueHard(data);
        }

        /// <see cref="IInvocationStrategy{T}.OnException"/>
        public event Action<IInvocationStrategy<T>, Exception> OnException;
    }
}
