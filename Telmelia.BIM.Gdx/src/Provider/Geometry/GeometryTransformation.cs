/*
 * Empty abstract base that the world and billboard transformation kinds derive from.
 */
namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public abstract class GeometryTransformation
    {
        protected GeometryTransformation()
        {
        }
    }
}
