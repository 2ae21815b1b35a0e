/*
 * Wireframe strategy that leaves the geometry unchanged, exposed as one shared instance behind a
 * private constructor.
 */
using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes
{
  public sealed class NoWireframe : IWireframeStrategy
  {
    NoWireframe()
    {
    }

    #region Properties

    public static IWireframeStrategy Singleton { get; } = new NoWireframe();

    #endregion

    #region IWireframeStrategy Members

    public void Modify(ref GeometryBuilder builder)
    {
    }

    #endregion
  }
}
