/*
 * Adapts the K-d tree vertex merge to 3-D vertices. The constructor builds the per-axis epsilon
 * orderings and the epsilon equality once. Each Merge call then builds exact per-axis orderings
 * over indices into the given array and merges the whole array.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
  public sealed class KdTreeMergeStrategy
  {
    private readonly KdTreeMerge.LessThan<Vertex>[] _epslts;
    private readonly KdTreeMerge.Equal<Vertex> _eq;
    private readonly KdTreeMerge _impl = new KdTreeMerge();

    public KdTreeMergeStrategy(double epsilon)
    {
      _epslts = new KdTreeMerge.LessThan<Vertex>[3]
      {
        (ref Vertex p0, ref Vertex p1) => p0.Point.X.CompareWith(p1.Point.X, epsilon) == -1,
        (ref Vertex p0, ref Vertex p1) => p0.Point.Y.CompareWith(p1.Point.Y, epsilon) == -1,
        (ref Vertex p0, ref Vertex p1) => p0.Point.Z.CompareWith(p1.Point.Z, epsilon) == -1
      };
      _eq = (ref Vertex p0, ref Vertex p1) => p0.AlmostEqual(p1, epsilon);
    }

    public MergeResult Merge(Vertex[] ps)
    {
      // The tree is built over indices into ps, so these compare the exact coordinates of the
      // vertices the indices point at; slots 0, 1 and 2 are the X, Y and Z axes.
      KdTreeMerge.LessThan<int>[] lts = new KdTreeMerge.LessThan<int>[3]
      {
        (ref int i, ref int j) => ps[i].Point.X < ps[j].Point.X,
        (ref int i, ref int j) => ps[i].Point.Y < ps[j].Point.Y,
        (ref int i, ref int j) => ps[i].Point.Z < ps[j].Point.Z,
      };
      return _impl.MergeDuplicates(ps, 0, ps.Length - 1, lts, _epslts, _eq);
    }
  }
}
