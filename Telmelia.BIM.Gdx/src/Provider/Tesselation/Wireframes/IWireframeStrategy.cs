/*
 * Modify gets the GeometryBuilder by ref, so implementations may reassign it.
 */
using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes
{
    public interface IWireframeStrategy
    {
        public void Modify(ref GeometryBuilder builder);
    }
}
