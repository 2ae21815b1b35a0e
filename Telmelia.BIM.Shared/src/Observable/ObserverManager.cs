/*
 * Keeps a list of observers and forwards every OnNext, OnCompleted and OnError call to each of
 * them in subscription order. Subscribe returns an Unsubscriber that removes the observer from
 * this same list.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Shared.Observable
{
    public sealed class ObserverManager<TObservable> : IObservable<TObservable>, IObserver<TObservable>
    {
        private readonly IList<IObserver<TObservable>> _observers = new List<IObserver<TObservable>>();

        public void OnNext(TObservable notification)
        {
            // The loop runs over a copy, so an observer may subscribe or unsubscribe during a
            // callback without breaking the enumeration.
            foreach (var logObserver in new List<IObserver<TObservable>>(_observers))
            {
                logObserver.OnNext(notification);
            }
        }

        public void OnCompleted()
        {
            foreach (var logObserver in new List<IObserver<TObservable>>(_observers))
            {
                logObserver.OnCompleted();
            }
        }

        public void OnError(Exception error)
        {
            foreach (var logObserver in new List<IObserver<TObservable>>(_observers))
            {
                logObserver.OnError(error);
            }
        }

        public IDisposable Subscribe(IObserver<TObservable> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (observer == this) throw new ArgumentException("Recursive observation");

            // Duplicates are allowed: an observer added twice receives each call twice, and each
            // Unsubscriber removes one occurrence.
            _observers.Add(observer);
            return new Unsubscriber<TObservable>(_observers, observer);
        }
    }
}
