namespace Telmelia.BIM.Gdx.Core
{
    /// <summary>
    /// Signals a resource can be suspended.
    /// </summary>
    public interface ISuspendable
    {
        /// <summary>
        /// Whether it is suspended.
        /// </summary>
        bool IsSuspended { get; set; }
    }
}
