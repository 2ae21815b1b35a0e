namespace Telmelia.BIM.Gdx.Graph.Core
{
    /// <summary>
    /// Base for the parts a node owns (its tree controller, its children); each keeps a reference
    /// back to the node it belongs to.
    /// </summary>
    /// <typeparam name="T">The type of the owner.</typeparam>
    public abstract class OwnedContainer<T>
    {
        protected OwnedContainer(T owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The owner given at construction; it never changes.
        /// </summary>
        public T Owner { get; }
    }
}
