/*
 * Keeps observers in a sorted dictionary keyed by priority, with each priority holding a set of
 * contracts. Subscribe wraps the observer in a contract whose disposal removes it again. Notify
 * walks the priorities in reverse comparer order, so with an ascending comparer the highest
 * priority comes first, and it calls every observer under the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Core.Observable
{
    public sealed class Observable<TArguments, TPriority> : IGdxObservable<TArguments, TPriority>
    {
        private readonly IDictionary<TPriority, ICollection<ObservationContract<TArguments, TPriority>>>
            _observers;

        public Observable(IComparer<TPriority> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            _observers =
                new SortedDictionary<TPriority, ICollection<ObservationContract<TArguments, TPriority>>>(comparer);
        }

        public ObservationContract<TArguments, TPriority> Subscribe(IGdxObserver<TArguments> voidObserver,
            TPriority priority)
        {
            ObservationContract<TArguments, TPriority> contract;

            lock (_observers)
            {
                contract = new ObservationContract<TArguments, TPriority>(voidObserver, this);

                // Disposing the contract removes it from its priority's set; an emptied set stays
                // in the dictionary.
                contract.OnDispose += () =>
                {
                    lock (_observers)
                    {
                        _observers[priority].Remove(contract);
                    }
                };

                if (!_observers.TryGetValue(priority, out var collection))
                {
                    // This is a HashSet, so observers within one priority are not called in the
                    // order they subscribed.
                    collection = new HashSet<ObservationContract<TArguments, TPriority>>();
                    _observers.Add(priority, collection);
                }

                collection.Add(contract);

                return contract;
            }
        }

        public void Notify(TArguments args)
        {
            lock (_observers)
            {
                // Reverse() buffers the sorted entries so the highest priority is notified first;
                // observers run while the lock is held.
                foreach (var observers in _observers.Reverse())
                {
                    foreach (var observer in observers.Value)
                    {
                        observer.Observer.Event(args);
                    }
                }
            }
        }
    }
}
