using System;

namespace Telmelia.BIM.Gdx.Core.Observable;
public interface IGdxObservable<TEventArgs, TPriority> where TPriority : IComparable
{
    /// <summary>
    /// Returns a contract for the subscription; Observable removes the handler by the contract's
    /// reference.
    /// </summary>
    ObservationContract<TEventArgs, TPriority> Subscribe (IGdxObserver<TEventArgs> voidObserver, TPriority priority);
}
