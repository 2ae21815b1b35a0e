/*
 * Looks up the surface color for a model part by its tag.
 */
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Materials
{
    public interface IProvidedSurface
    {
        SurfaceColor GetPartSurface(object partTag);
    }
}
