/*
 * Defines the points the merge compares. A vertex equals another when each coordinate is within
 * epsilon; a vertex with UV also requires the other vertex to carry UV coordinates within
 * float.Epsilon.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
  public class Vertex : IEpsilonEquatable<Vertex>
  {
    public Vertex(Point3D point)
    {
      Point = point;
    }

    public Point3D Point { get; }

    public virtual bool AlmostEqual(Vertex other, double epsilon) =>
      Point.X.AlmostEqual(other.Point.X, epsilon) &&
        Point.Y.AlmostEqual(other.Point.Y, epsilon) &&
        Point.Z.AlmostEqual(other.Point.Z, epsilon);
  }

  public sealed class VertexWithUv : Vertex
  {
    public VertexWithUv(Point3D point, Uv uv) : base(point)
    {
      Uv = uv;
    }

    public Uv Uv { get; }

    /// <summary>
    /// The UV check uses the fixed float.Epsilon tolerance, not the given epsilon, which applies
    /// only to the position.
    /// </summary>
    public override bool AlmostEqual(Vertex other, double epsilon) =>
      other is VertexWithUv otherUv &&
        Uv.U.AlmostEqual(otherUv.Uv.U, float.Epsilon) &&
        Uv.V.AlmostEqual(otherUv.Uv.V, float.Epsilon) &&
        base.AlmostEqual(other, epsilon);
  }
}
