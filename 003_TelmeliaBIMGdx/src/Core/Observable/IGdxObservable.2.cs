namespace Telmelia.BIM.Gdx.Core.Observable
{
    /// <summary>
    /// An observeable which allows subscriptions with additional data.
    /// </summary>
    /// <typeparam name="TArguments">The type of event arguments.</typeparam>
    /// <typeparam name="TPriority">The type of priority.</typeparam>
    public interface IGdxObservable<TArguments, TPriority>
    {
        /// <summary>
        /// Subscribes to th eobservable.
        /// </summary>
        ObservationContract<TArguments, TPriority> Subscribe(IGdxObserver<TArguments> voidObserver, TPriority priority);
    }
}
