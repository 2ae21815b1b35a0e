using System;

namespace Telmelia.BIM.Gdx.Core.Observable
{
    /// <summary>
    /// The handle returned by Subscribe. Disposing it ends the subscription.
    /// </summary>
    public sealed class ObservationContract<TArguments, TPriority>: IDisposable
    {
        public event Action OnDispose;

        public bool IsDisposed { get; private set; }

        public IGdxObserver<TArguments> Observer { get; }

        public IGdxObservable<TArguments, TPriority> Target { get; }

        public ObservationContract(IGdxObserver<TArguments> observer, IGdxObservable<TArguments, TPriority> target)
        {
            Observer = observer ?? throw new ArgumentNullException(nameof(observer));
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        ~ObservationContract()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only an explicit Dispose raises OnDispose, and only the first time. Finalization does
        /// nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing || IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            OnDispose?.Invoke();
        }
    }
}
