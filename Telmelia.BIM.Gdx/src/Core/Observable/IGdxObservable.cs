namespace Telmelia.BIM.Gdx.Core.Observable;
/// <summary>
/// An observeable which allows subscriptions with additional data.
/// </summary>
/// <typeparam name="TEventArgs">The type of event arguments.</typeparam>
/// <typeparam name="TPriority">The type of priority.</typeparam>
public interface IGdxObservable<TEventArgs, TPriority>
{
    /// <summary>
    /// Subscribes to th eobservable.
    /// Returns a contract for the subscription; Observable removes the handler by the contract's
    /// reference.
    /// </summary>
    ObservationContract<TEventArgs, TPriority> Subscribe (IGdxObserver<TEventArgs> voidObserver, TPriority priority);
}
