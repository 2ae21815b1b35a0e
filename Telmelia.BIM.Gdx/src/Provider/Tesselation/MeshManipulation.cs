/*
 * Callback signature taking one item and the PayloadTessellationBuilder to act on.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
    public delegate void MeshManipulation<in T>(T item, PayloadTessellationBuilder builder);
}
