/*
 * Removes one observer, at most once, from the list it shares with the ObserverManager that
 * created it.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Shared.Observable
{
    public sealed class Unsubscriber<TObservable> : IDisposable
    {
        private bool _unsubscribed;
        private readonly ICollection<IObserver<TObservable>> _observers;
        private readonly IObserver<TObservable> _observer;

        public Unsubscriber(ICollection<IObserver<TObservable>> observers, IObserver<TObservable> observer)
        {
            _observers = observers ?? throw new ArgumentNullException(nameof(observers));
            _observer = observer ?? throw new ArgumentNullException(nameof(observer));
        }

        public void Dispose()
        {
            // A second Dispose returns here, so it cannot remove a later duplicate registration of
            // the same observer.
            if (_unsubscribed) return;

            _observers.Remove(_observer);
            _unsubscribed = true;
        }
    }
}
