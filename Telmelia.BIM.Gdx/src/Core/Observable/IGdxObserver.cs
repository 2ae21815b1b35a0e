namespace Telmelia.BIM.Gdx.Core.Observable
{
    /// <summary>
    /// An observer which implements a void interface.
    /// </summary>
    /// <remarks>
    /// This can be used to control object invocation on observed events.
    /// </remarks>
    /// <typeparam name="T">The event argument type.</typeparam> 
    public interface IGdxObserver<in T>
    {
        /// <summary>
        /// The observed event.
        /// </summary>
        /// <param name="args">The argument of the event.</param>
        void Event(T args);
    }
}
