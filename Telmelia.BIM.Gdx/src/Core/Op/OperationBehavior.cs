namespace Telmelia.BIM.Gdx.Core.Op
{
    /// <summary>
    /// The values are flag-style bits, but a scope uses exactly one of them.
    /// </summary>
    public enum OperationBehavior
    {
        /// <summary>
        /// The operation will invalidate if exited.
        /// </summary>
        Automatic = 1,

        /// <summary>
        /// The operation will explicitly change the model in order to invalidate. 
        /// </summary>
        Manual = 1 << 1
    }
}
