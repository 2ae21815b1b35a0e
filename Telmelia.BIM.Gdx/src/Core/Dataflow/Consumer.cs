/*
 * Starts a fixed number of long-running worker tasks on the given scheduler, each looping forever:
 * wait on the shared AwaitableQueue, dequeue one item, and pass it by reference through the begin
 * hook, the consume function and the end hook. An exception from any of those three calls goes to
 * OnConsumerException and the loop goes on to the next item. Dispose cancels the shared token that
 * ends every worker loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telmelia.BIM.Gdx.Core.Dataflow
{
    /// <summary>
    /// A consumer which can be stopped and wait (blocking) for input via a <see cref="AwaitableQueue{T}"/>.
    /// </summary>
    public sealed class Consumer<T> : IDisposable, IObservableConsumer<T>
    {
        public event ExceptionDelegate<T> OnConsumerException;
        public event BeginProcessDataDelegate<T> OnBeginProcessData;
        public event EndProcessDataDelegate<T> OnEndProcessData;
        private readonly CancellationTokenSource _brake = new CancellationTokenSource();
        public bool IsDisposed { get; private set; }

        private readonly AwaitableQueue<T> _awaitableQueue;

        public Consumer(AwaitableQueue<T> awaitableQueue, RefAction<T> consumeFunc, int consumerCount,
            TaskScheduler scheduler)
        {
            if (consumeFunc == null)
            {
                throw new ArgumentNullException(nameof(consumeFunc));
            }

            if (scheduler == null)
            {
                throw new ArgumentNullException(nameof(scheduler));
            }

            if (consumerCount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(consumerCount));
            }

            _awaitableQueue = awaitableQueue ?? throw new ArgumentNullException(nameof(awaitableQueue));

            for (int idx = 0; idx < consumerCount; idx++)
            {
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        // wait for some data, possibly exit
                        _awaitableQueue.WaitAsync(_brake.Token).Wait();

                        // A wait cancelled by Dispose already throws from Wait(); this check also
                        // ends the loop when cancellation arrived just after the wait succeeded.
                        _brake.Token.ThrowIfCancellationRequested();

                        var result = _awaitableQueue.TryDequeueAsync().Result;

                        if (!result.Item1)
                        {
                            // This is outside the try block, so it ends this worker's loop instead
                            // of reaching OnConsumerException.
                            throw new Exception("Could not dequeue data!");
                        }

                        var data = result.Item2;

                        try
                        {
                            // The item is passed by ref, so a hook or consumeFunc can replace it
                            // and every later call sees the replaced value.
                            OnBeginProcessData?.Invoke(this, ref data);

                            consumeFunc.Invoke(ref data);

                            OnEndProcessData?.Invoke(this, ref data);
                        }
                        catch (Exception e)
                        {
                            // The handler receives the item as last left by the hooks or
                            // consumeFunc before the throw.
                            OnConsumerException?.Invoke(this, ref data, e);
                        }
                    }
                }, _brake.Token, TaskCreationOptions.HideScheduler | TaskCreationOptions.LongRunning, scheduler);
            }
        }

        ~Consumer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The finalizer passes false and returns here, so the workers stop only after an
            // explicit Dispose call.
            if (!disposing || IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            _brake.Cancel();

            GC.SuppressFinalize(this);
        }

        public int Pending => _awaitableQueue.Count;
    }
}
