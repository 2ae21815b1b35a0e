/*
 * Abstract base storing an optional part-identifying tag, null when none is given.
 */
namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public abstract class ProvidedModelPart : IProvidedModelPart
    {
        public object PartTag { get; }

        protected ProvidedModelPart(object tag = null) => PartTag = tag;
    }
}
