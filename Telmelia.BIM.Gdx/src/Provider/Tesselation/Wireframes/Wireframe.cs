/*
 * Wireframe strategy that asks MeshManipulator to append a full wireframe to the geometry. The
 * private constructor leaves Singleton as the only instance.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes
{
  public sealed class Wireframe : IWireframeStrategy
  {
    Wireframe()
    {
    }

    #region Properties

    public static IWireframeStrategy Singleton { get; } = new Wireframe();

    #endregion

    #region IWireframeStrategy Members

    public void Modify(ref GeometryBuilder builder)
    {
      MeshManipulator manipulator = new MeshManipulator(builder);
      manipulator.AppendWireframe();
    }

    #endregion
  }
}
