/*
 * Represents one observer's subscription to an observable. The Action-based constructor wraps the
 * callback in a private observer class. Dispose raises OnDispose once, which Observable uses to
 * remove the contract, while the finalizer path does nothing.
 */
using System;

namespace Telmelia.BIM.Gdx.Core.Observable
{
    public sealed class ObservationContract<TArguments, TPriority>: IDisposable
    {
        /// <summary>
        /// Raised by the first Dispose call only; Observable attaches the removal of this contract
        /// here.
        /// </summary>
        public event Action OnDispose;

        public bool IsDisposed { get; private set; }

        public IGdxObserver<TArguments> Observer { get; }

        public IGdxObservable<TArguments, TPriority> Target { get; }

        public ObservationContract(IGdxObserver<TArguments> observer, IGdxObservable<TArguments, TPriority> target)
        {
            Observer = observer ?? throw new ArgumentNullException(nameof(observer));
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// A contract for the subscription at the given priority of the target.
        /// </summary>
        public ObservationContract(IGdxObserver<TArguments> observer, IGdxObservable<TArguments, TPriority> target, TPriority priority)
            : this(observer, target)
        {
            Priority = priority;
        }

        /// <summary>
        /// A contract for a callback subscribed at the given priority of the target.
        /// </summary>
        public ObservationContract(Action<TArguments> observer, IGdxObservable<TArguments, TPriority> target, TPriority priority)
            : this(new ActionObserver(observer ?? throw new ArgumentNullException(nameof(observer))), target, priority)
        {
        }

        /// <summary>
        /// This keeps its default value when the two-argument constructor is used, as
        /// Observable.Subscribe does.
        /// </summary>
        public TPriority Priority { get; }

        /// <summary>
        /// Adapts a callback to IGdxObserver so that the callback constructor can reuse the
        /// observer-based one.
        /// </summary>
        private sealed class ActionObserver : IGdxObserver<TArguments>
        {
            private readonly Action<TArguments> _action;

            public ActionObserver(Action<TArguments> action) => _action = action;

            public void Event(TArguments args) => _action(args);
        }

        ~ObservationContract()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Guards against double disposal, so OnDispose handlers run at most once; a finalizer
            // call returns here without raising OnDispose.
            if (!disposing || IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            OnDispose?.Invoke();
        }
    }
}
