/*
 * Keeps observers grouped by priority and calls them in priority order when notified. Each
 * subscription wraps its observer in a contract and stores a handler for that contract in the list
 * for its priority. It also hooks the contract's dispose event so that the handler is removed
 * again by reference. Notify sorts the priority keys with the comparer given to the constructor
 * and runs each priority's handlers in the order they subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Core.Observable;
public sealed class Observable<TEventArgs, TPriority> : IGdxObservable<TEventArgs, TPriority> where TPriority : IComparable
{
    private readonly IComparer<TPriority> _comparer;
    /// <summary>
    /// One handler list per priority, filled in subscription order. A list stays in the dictionary
    /// even after its last handler is removed.
    /// </summary>
    private readonly Dictionary<TPriority, List<IObservationHandler<TEventArgs>>> _observers = new();
    public Observable (IComparer<TPriority> comparer) => _comparer = comparer;
    public ObservationContract<TEventArgs, TPriority> Subscribe(IGdxObserver<TEventArgs> voidObserver, TPriority priority)
    {
        if(_observers.ContainsKey(priority) is false)
            _observers.Add(priority, new List<IObservationHandler<TEventArgs>>());

        List<IObservationHandler<TEventArgs>> requestHandles = _observers[priority];

        ObservationContract<TEventArgs, TPriority> handle = new(voidObserver, this, priority);
        // Disposing the contract removes its handler from the priority list again.
        handle.OnDispose += () => Unsubscribe(priority, handle);
        requestHandles.Add(new ObservationHandler<TEventArgs, TPriority>(handle));
        return handle;
    }

    public ObservationContract<TEventArgs, TPriority> Subscribe(Action observer, TPriority priority) =>
        SubscribeObserver(observer, priority);

    internal void Unsubscribe(TPriority priority, ObservationContract<TEventArgs, TPriority> handlerTank)
    {
        if(_observers.ContainsKey(priority) is false)
            return;

        List<IObservationHandler<TEventArgs>> requestHandles = _observers[priority];

        // Matching is by contract reference, so disposing one contract removes only its own
        // handler, even when the same observer subscribed twice at that priority. An unknown
        // priority or contract is ignored.
        if(requestHandles.OfType<ObservationHandler<TEventArgs, TPriority>>().FirstOrDefault(x => ReferenceEquals(x.Tank, handlerTank)) is not
               { } observationHandler)
            return;

        requestHandles.Remove(observationHandler);
    }
    public void Notify(TEventArgs argsGenericClass)
    {
        // Priorities are sorted with the constructor's comparer on every call. For priorities 5, 1
        // and 3 with an ascending comparer, the handlers run in the order 1, 3, 5.
        foreach(IObservationHandler<TEventArgs> eventHandler in
                _observers.OrderBy(x => x.Key, _comparer).
                           Select(x => x.Value).
                           SelectMany(x => x))
            eventHandler.Execute(argsGenericClass);
    }
    public ObservationContract<TEventArgs, TPriority> SubscribeObserver(Action observer, TPriority priority)
    {
        if(_observers.ContainsKey(priority) is false)
            _observers.Add(priority, new List<IObservationHandler<TEventArgs>>());

        List<IObservationHandler<TEventArgs>> requestHandles = _observers[priority];

        // The action is wrapped to discard the event arguments, so it runs on every Notify without
        // seeing them.
        ObservationContract<TEventArgs, TPriority> handle = new(x => observer(), this, priority);
        handle.OnDispose += () => Unsubscribe(priority, handle);
        requestHandles.Add(new ObservationHandler<TEventArgs, TPriority>(handle));
        return handle;
    }
}
