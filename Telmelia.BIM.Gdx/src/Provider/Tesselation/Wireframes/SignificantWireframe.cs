/*
 * Wireframe strategy that adds only the mesh edges MeshManipulator finds significant, using a
 * fixed threshold. One shared instance is exposed through Singleton, and the private constructor
 * allows no other.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes
{
  public sealed class SignificantWireframe : IWireframeStrategy
  {
    SignificantWireframe()
    {
    }

    #region Properties

    public static IWireframeStrategy Singleton { get; } = new SignificantWireframe();

    #endregion

    #region IWireframeStrategy Members

    public void Modify(ref GeometryBuilder builder)
    {
      MeshManipulator manipulator = new MeshManipulator(builder);
      manipulator.AppendSignificantEdges(2.827433388230814);
    }

    #endregion
  }
}
