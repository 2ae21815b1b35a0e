using System;

namespace Telmelia.BIM.Gdx.Core.Observable
{
    /// <summary>
    /// One subscription as an observable keeps it in its priority list.
    /// </summary>
    /// <typeparam name="TEventArgs">The event argument type.</typeparam>
    public interface IObservationHandler<in TEventArgs>
    {
        /// <summary>
        /// Passes the event on to the subscriber.
        /// </summary>
        void Execute(TEventArgs args);
    }

    /// <summary>
    /// Handler that holds the contract handed out by Subscribe; the observable finds the handler
    /// again by that contract (its tank) when the contract is disposed.
    /// </summary>
    public sealed class ObservationHandler<TEventArgs, TPriority> : IObservationHandler<TEventArgs>
    {
        public ObservationHandler(ObservationContract<TEventArgs, TPriority> tank)
        {
            Tank = tank ?? throw new ArgumentNullException(nameof(tank));
        }

        public ObservationContract<TEventArgs, TPriority> Tank { get; }

        /// <summary>
        /// A disposed contract receives nothing more.
        /// </summary>
        public void Execute(TEventArgs args)
        {
            if (Tank.IsDisposed)
                return;

            Tank.Observer.Event(args);
        }
    }
}
