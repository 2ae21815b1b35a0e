/*
 * Groups indices into clusters of duplicates with a parent array, then compacts the survivors and
 * maps every old index to its new one. Callers call Begin, then for each cluster BeginCluster, any
 * number of AddToCluster calls and CommitCluster, and finally Finish, which hands the parent array
 * out as the result.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
  public sealed class MergeHelper
  {
    private int[] _parents;
    private int _clusterParent;
    private readonly List<int> _cluster = new List<int>();

    public void Begin(int count)
    {
      _parents = new int[count];
      for (int i = 0; i < count; ++i)
        _parents[i] = i;
    }

    public void BeginCluster()
    {
      _clusterParent = int.MaxValue;
    }

    public void AddToCluster(int i)
    {
      // Walks the parent chain from i and marks each node -1, so a later add in the same cluster
      // that reaches a marked node stops early; the root at the end of the chain feeds the
      // smallest root into _clusterParent.
      int parent = _parents[i];
      while(parent != -1 && parent != i)
      {
        _cluster.Add(i);
        _parents[i] = -1;
        i = parent;
        parent = _parents[i];
      }
      if (parent == -1)
        return;
      _cluster.Add(i);
      _parents[i] = -1;
      _clusterParent = System.Math.Min(_clusterParent, parent);
    }

    /// <summary>
    /// Each cluster points at its smallest root, so no parent is ever larger than its child. For
    /// example, parents [0,1,2] with adds of 2 then 0 commit to [0,1,0].
    /// </summary>
    public void CommitCluster()
    {
      foreach (int i in _cluster)
        _parents[i] = _clusterParent;
      _cluster.Clear();
    }

    public MergeResult Finish<T>(T[] xs, int first)
    {
      #region Path compression

      for (int i = 0; i < _parents.Length; ++i)
      {
        int j = i;
        int parent = _parents[j];
        while(parent != j)
        {
          _cluster.Add(j);
          j = parent;
          parent = _parents[j];
        }
        foreach(int c in _cluster)
          _parents[c] = parent;
        _cluster.Clear();
      }

      #endregion

      #region Renumbering

      int numSurvivors = 0;
      for (int i = 0; i < _parents.Length; ++i)
      {
        // Roots come before their members, so a member's root already holds its new index here,
        // and copying xs down to slot numSurvivors never overwrites a root that has not been read
        // yet.
        if (i == _parents[i])
        {
          _parents[i] = first + numSurvivors;
          xs[numSurvivors] = xs[i + first];
          ++numSurvivors;
        }
        else
          _parents[i] = _parents[_parents[i]];
      }

      #endregion

      MergeResult rv = new MergeResult() { NewIndices = _parents, UniqueCount = numSurvivors };
      _parents = null;
      return rv;
    }
  }
}
