/*
 * Pairs a concurrent queue with a semaphore whose count tracks enqueued items, so a reader first
 * waits for data and then dequeues it, as Consumer does; enqueue and dequeue each run on a
 * thread-pool task.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Telmelia.BIM.Gdx.Core.Dataflow
{
    /// <summary>
    /// A queue which can be waited upon.
    /// </summary>
    public sealed class AwaitableQueue<T>
    {
        private readonly ConcurrentQueue<T> _data = new ConcurrentQueue<T>();

        private readonly SemaphoreSlim _dataSemaphore = new SemaphoreSlim(0);

        public Task EnqueueAsync(T data)
        {
            return Task.Run(() =>
            {
                _data.Enqueue(data);
                // Released only after the enqueue, so a woken waiter finds the item already
                // queued.
                _dataSemaphore.Release(1);
            });
        }

        public Task<Tuple<bool, T>> TryDequeueAsync()
        {
            return Task.Run(() =>
            {
                var success = _data.TryDequeue(out var data);

                return Tuple.Create(success, data);
            });
        }

        public async Task<bool> WaitAsync(CancellationToken token)
        {
            await _dataSemaphore.WaitAsync(token);

            // The await throws if the token is cancelled while waiting, so this is true only when
            // cancellation came after the semaphore was taken.
            return token.IsCancellationRequested;
        }

        public async Task<bool> WaitAsync(TimeSpan timeout)
        {
            return await _dataSemaphore.WaitAsync(timeout);
        }

        public int Count => _data.Count;
    }
}
