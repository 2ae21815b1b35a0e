using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
    /// <summary>
    /// A tesselator for one kind of payload, made to sit in a <see cref="CompoundTesselator"/>.
    /// </summary>
    public interface ITesselatorPart : ITesselator
    {
    }
}
