using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Core;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
  /// <summary>
  /// Merges ponints based on epsilon using a K-d tree and equality. While
  /// this is faster than sorting by dimension in vertex merging, it has
  /// suboptimal worst-case time complexity and requires additional memory.
  /// 
  /// This implementation is based on the article http://sites.fas.harvard.edu/~cs265/papers/bentley-1975.pdf
  /// </summary>
  public sealed class KdTreeMerge
  {
    /// <summary>
    /// Merges elements of collection <paramref name="xs"/> based on <paramref name="lts"/> and <paramref name="eq"/>.
    /// Resizes the collection so that unique elements occupy indices [first, first + uniqueCount - 1].
    /// Preserves unique elements in the original order. Does not necessarily preserve relative order of duplicate elements.
    /// </summary>
    /// <param name="xs">The elements to merge.</param>
    /// <param name="first">The first index of the range to consider.</param>
    /// <param name="last">The last index of the range to consider.</param>
    /// <param name="lts">The strict-weak ordering relations in each dimension.</param>
    /// <param name="epslts">The strict-weak ordering relations with epsilon in each dimension.</param>
    /// <param name="eq">The equivalence relation to merge based on.</param>
    /// <returns>An updated array of indices for mapping old indices to new indices.</returns>
    public MergeResult MergeDuplicates<T>(T[] xs, int first, int last, LessThan<int>[] lts, LessThan<T>[] epslts, Equal<T> eq)
    {
      // The tree is built over indices, not elements, so xs keeps its order while the tree
      // reorders its index array.
      int count = last - first + 1;
      int[] relative = new int[count];
      for (int i = 0; i < count; ++i)
        relative[i] = i + first;
      KdTree<int> tree = BuildKdTree(relative, lts);
      _helper.Begin(count);
      foreach(int i in relative)
      {
        _helper.BeginCluster();
        T x = xs[i];
        KdTreeWalker<int> walker = tree.Walk();
        while(walker.Valid)
        {
          int j = walker.Pivot;
          if (eq(ref x, ref xs[j]))
            _helper.AddToCluster(j);
          // The right subtree can only contain matches if the pivot is not clearly greater than x
          // in this dimension, or if the walker is at a leaf.
          if (walker.AtLeaf || epslts[walker.Dimension](ref xs[j], ref x))
          {
            if (walker.TryGetTwin(out j) && eq(ref x, ref xs[j]))
              _helper.AddToCluster(j);
            if (walker.AtLeaf)
            {
              bool movedRight = walker.AtRightChild;
              walker.MoveUp();
              // The walker climbs while it came from a right child, since that side is done, or
              // while x is clearly below the pivot, since that right side cannot match.
              while (walker.Valid && (movedRight || epslts[walker.Dimension](ref x, ref xs[walker.Pivot])))
              {
                movedRight = walker.AtRightChild;
                walker.MoveUp();
              }
              if (walker.Valid)
                walker.MoveRight();
            }
            else
              walker.MoveRight();
          }
          else
            walker.MoveLeft();
        }
        _helper.CommitCluster();
      }
      return _helper.Finish(xs, first);
    }

    /// <summary>
    /// Builds a K-d tree in-place over the provided collection, given the order in dimension d is
    /// described by lts[d].
    /// </summary>
    /// <returns>A K-d tree wrapping the provided resequenced collection.</returns>
    public static KdTree<T> BuildKdTree<T>(T[] xs, int first, int last, LessThan<T>[] lts)
    {
      // Holds the pivot for every node. Entries are offset by the current depth so that each
      // subtree's pivot slot stays unique.
      int[] forest = new int[last + 1];
      Stack<int> ends = new Stack<int>();
      KdTree<T> tree = new KdTree<T>(xs, first, last, forest, lts);
      int lev = 0;
      // The -1 sentinel ends the loop once every pending range is consumed.
      ends.Push(-1);

      while(last != -1)
      {
        if (last - first >= 2)
        {
          // The split dimension cycles with the stack depth, matching KdTreeWalker.Dimension.
          int m = Partition(xs, first, last, lts[ends.Count % lts.Length]);
          forest[first + lev] = m;
          ends.Push(last);
          // The left half is built first. The right half resumes from the end saved on the stack.
          last = m - 1;
          ++lev;
        }
        else
        {
          // Ranges of 1 or 2 elements become leaves, and a pair is read later as a twin.
          forest[first + lev] = first;
          forest[last + lev] = last;
          first = last + 2;
          while (last == ends.Peek())
            ends.Pop();
          last = ends.Peek();
          --lev;
        }
      }
      return tree;
    }

    public static KdTree<T> BuildKdTree<T>(T[] xs, LessThan<T>[] lts)
    {
      return BuildKdTree(xs, 0, xs.Length - 1, lts);
    }

    /// <summary>
    /// A Hoare-style partition around a median-of-three pivot. On return, elements left of the
    /// returned index are not greater than the pivot, and elements to its right are not less.
    /// </summary>
    public static int Partition<T>(T[] xs, int first, int last, LessThan<T> lt)
    {
      // The median of three is moved to first. The larger value ends at last as a sentinel, so the
      // scan of i stops without a bounds check.
      ArrangeForPartition(ref xs[first], ref xs[(first + last) / 2], ref xs[last], lt);
      T pivot = xs[first];
      int i = first;
      int j = last;
      while(true)
      {
        ++i;
        if (!lt(ref xs[i], ref pivot))
        {
          do
          {
            --j;
          } while (lt(ref pivot, ref xs[j]));
          if (i >= j)
            break;
          PointerUtils.Swap(ref xs[i], ref xs[j]);
        }
      }
      PointerUtils.Swap(ref xs[first], ref xs[j]);
      return j;
    }

    public static void ArrangeForPartition<T>(ref T x0, ref T x1, ref T x2, LessThan<T> lt)
    {
      if (lt(ref x2, ref x1)) // reorder x1 & x2
        PointerUtils.Swap(ref x1, ref x2);
      if (lt(ref x2, ref x0))
        PointerUtils.Swap(ref x2, ref x0);
      else if (lt(ref x0, ref x1))
        PointerUtils.Swap(ref x0, ref x1);
    }

    readonly MergeHelper _helper = new MergeHelper();

    public sealed class KdTree<T>
    {
      readonly T[] _xs;
      readonly int _first;
      readonly int _last;
      readonly int[] _pivots;
      readonly LessThan<T>[] _lts;

      #region Constructors

      public KdTree(T[] xs, int first, int last, int[] pivots, LessThan<T>[] lts)
      {
        _xs = xs;
        _first = first;
        _last = last;
        _pivots = pivots;
        _lts = lts;
      }

      #endregion

      #region Methods

      public KdTreeWalker<T> Walk()
      {
        return new KdTreeWalker<T>(_xs, _pivots, _first, _last, _lts);
      }

      #endregion
    }

    /// <summary>
    /// Walks the flattened tree without recursion. The stack holds the bounds to restore when
    /// moving up, and offset tracks the depth of left moves into the pivot array.
    /// </summary>
    public sealed class KdTreeWalker<T>
    {
      readonly T[] _xs;
      readonly int[] _pivots;
      readonly Stack<int> _ends;
      readonly LessThan<T>[] _lts;
      int _first;
      int _last;
      int _offset;

      #region Constructors

      public KdTreeWalker(T[] xs, int[] pivots, int first, int last, LessThan<T>[] lts)
      {
        _xs = xs;
        _pivots = pivots;
        _first = first;
        _lts = lts;
        _last = last;
        _offset = 0;
        _ends = new Stack<int>();
        // This sentinel makes the root count as a left child.
        _ends.Push(int.MaxValue);
      }

      #endregion

      #region Properties

      public int Level => _ends.Count - 1;

      public T Pivot => _xs[PivotIndex];

      public int PivotIndex => _pivots[_first + _offset];

      public bool AtLeaf => _last - _first <= 1;

      public bool AtDoubleLeaf => _last - _first == 1;

      public bool AtLeftChild => _ends.Peek() > _last;

      public bool AtRightChild => _ends.Peek() < _last;

      public int SubtreeSize => _last - _first + 1;

      public int SubtreeStart => _first;

      public int Dimension => _ends.Count % _lts.Length;

      public bool Valid => _offset != -1;

      public LessThan<T> LessThan => _lts[Dimension];

      public ArraySegment<T> Subtree => new ArraySegment<T>(_xs, SubtreeStart, SubtreeSize);

      #endregion

      #region Methods

      public void MoveLeft()
      {
        _ends.Push(_last);
        _last = PivotIndex - 1;
        ++_offset;
      }

      public void MoveRight()
      {
        _ends.Push(_first);
        _first = PivotIndex + 1;
      }

      public bool MoveUp()
      {
        int up = _ends.Pop();
        if (up > _last)
        {
          _last = up;
          // An offset of -1 means the walker climbed above the root, which makes it invalid.
          return (--_offset) != -1;
        }
        else
          _first = up;
        return true;
      }

      public bool TryGetTwin(out T twin)
      {
        // A two-element leaf stores its second element just after the pivot.
        bool result = AtDoubleLeaf;
        twin = result ? _xs[PivotIndex + 1] : default(T);
        return result;
      }

      #endregion
    }

    public delegate bool LessThan<T>(ref T x, ref T y);
    public delegate bool Equal<T>(ref T x, ref T y);
  }
}
