/*
 * Holds a closed loop of at least three edge items, where each item must share an endpoint with
 * the item before and after it, the last wrapping round to the first. CloneShrinked moves every
 * edge along its normal by a caller-supplied distance and rebuilds the corners by intersecting the
 * moved lines, returning a new container of the same size. GetContour recovers one corner per
 * edge, and ItemsByNormalToCenter filters by normal.
 */
using Telmelia.BIM.Shared.Math;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces
{
    public sealed class SurfaceItemContainer<T> : IReadOnlyList<SurfaceItem<T>>
    {
        public delegate float ShrinkDistanceProvider(SurfaceItem<T> surfaceItem);

        private readonly IReadOnlyList<SurfaceItem<T>> _surfaceItems;
        /// <summary>
        /// Minimum item count, since fewer than three edges cannot close a loop.
        /// </summary>
        public const int VerticeCount = 3;

        public SurfaceItemContainer(IReadOnlyList<SurfaceItem<T>> surfaceItems)
        {
            if (surfaceItems == null)
            {
                throw new ArgumentNullException(nameof(surfaceItems));
            }

            if (surfaceItems.Count < VerticeCount)
            {
                throw new ArgumentException(nameof(surfaceItems) + " has two or less elements.");
            }

            _surfaceItems = surfaceItems;
        }

        public int Count => _surfaceItems.Count;

        public SurfaceItem<T> this[int index] => _surfaceItems[index];

        public IEnumerator<SurfaceItem<T>> GetEnumerator()
        {
            return _surfaceItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Maps an index one step outside the range back into it: with count 5, -1 gives 4 and 5
        /// gives 0. CloneShrinked only passes values from -1 to Count.
        /// </summary>
        private static int IndexWrapped(int index, int count)
        {
            if (index < 0)
            {
                return count - Math.Abs(index) % count;
            }

            return index % count;
        }

        /// <summary>
        /// The original items stay untouched. The provider is invoked for the current item and both
        /// neighbours on every pass, so it is called about three times per item.
        /// </summary>
        public SurfaceItemContainer<T> CloneShrinked(ShrinkDistanceProvider distanceProvider)
        {
            if (distanceProvider == null)
            {
                throw new ArgumentNullException(nameof(distanceProvider));
            }

            // Keyed by original vertex through VectorEqualityComparer, so both edges meeting at a
            // corner reuse the first new position computed for it rather than two slightly
            // different intersections.
            var vectorAssociation = new Dictionary<Vector2, Vector2>(new VectorEqualityComparer());
            var surfaceItems = new List<SurfaceItem<T>>();

            for (int i = 0; i < _surfaceItems.Count; i++)
            {
                SurfaceItem<T> currentItem = _surfaceItems[IndexWrapped(i, _surfaceItems.Count)];
                // The candidates are the previous and next items in list order; for i = 0 they are
                // the last item and item 1.
                SurfaceItem<T>[] items =
                [
                    _surfaceItems[IndexWrapped(i - 1, _surfaceItems.Count)],
                    _surfaceItems[IndexWrapped(i + 1, _surfaceItems.Count)]
                ];

                // Picks whichever candidate touches this edge's start, and below its end, in
                // either direction. First throws InvalidOperationException if neither does.
                SurfaceItem<T> startNeighbour = items.First(surfaceItem => surfaceItem.Start.Absolute.AlmostEqual(currentItem.Start.Absolute) ||
                                                    surfaceItem.End.Absolute.AlmostEqual(currentItem.Start.Absolute));

                SurfaceItem<T> endNeighbour = items.First(surfaceItem => surfaceItem.Start.Absolute.AlmostEqual(currentItem.End.Absolute) ||
                                                    surfaceItem.End.Absolute.AlmostEqual(currentItem.End.Absolute));


                // An edge from (0,0) to (10,0) with normal (0,1) and distance 1 moves to
                // (0,1)–(10,1).
                Vector2 currentItemOffset = Vector2.Normalize(currentItem.NormalToCenter) * distanceProvider(currentItem);
                Vector2 currentItemShrinkedEnd = (currentItem.End.Absolute + currentItemOffset);
                Vector2 currentItemShrinkedStart = (currentItem.Start.Absolute + currentItemOffset);

                Vector2 startNeighbourOffset = Vector2.Normalize(startNeighbour.NormalToCenter) * distanceProvider(startNeighbour);
                Vector2 startNeighbourShrinkedEnd = (startNeighbour.End.Absolute + startNeighbourOffset);
                Vector2 startNeighbourShrinkedStart = (startNeighbour.Start.Absolute + startNeighbourOffset);

                Vector2 endNeighbourOffset = Vector2.Normalize(endNeighbour.NormalToCenter) * distanceProvider(endNeighbour);
                Vector2 endNeighbourShrinkedEnd = (endNeighbour.End.Absolute + endNeighbourOffset);
                Vector2 endNeighbourShrinkedStart = (endNeighbour.Start.Absolute + endNeighbourOffset);

                Vector2 startIntersection;
                Vector2 endIntersection;

                // The start corner is where the moved edge meets the moved start neighbour. With a
                // left edge (0,10)–(0,0), normal (1,0) and distance 1, the lines y = 1 and x = 1
                // meet at (1,1).
                if (!LineUtils.TryGetIntersectionVector(
                        currentItemShrinkedEnd, currentItemShrinkedStart, startNeighbourShrinkedEnd, startNeighbourShrinkedStart,
                        out startIntersection))
                {
                    // When LineUtils reports no intersection, this edge's own shifted endpoint is
                    // used.
                    startIntersection = (currentItem.Start.Absolute + currentItemOffset);
                }

                if (!LineUtils.TryGetIntersectionVector(currentItemShrinkedEnd, currentItemShrinkedStart,
                        endNeighbourShrinkedEnd, endNeighbourShrinkedStart, out endIntersection))
                {
                    endIntersection = (currentItem.End.Absolute + currentItemOffset);
                }

                // A corner already set by an earlier edge wins over this pass's intersection.
                if (!vectorAssociation.TryGetValue(currentItem.Start.Absolute, out Vector2 currentItemStart))
                {
                    vectorAssociation.Add(currentItem.Start.Absolute, startIntersection);
                    currentItemStart = startIntersection;
                }

                if (!vectorAssociation.TryGetValue(currentItem.End.Absolute, out Vector2 currentItemEnd))
                {
                    vectorAssociation.Add(currentItem.End.Absolute, endIntersection);
                    currentItemEnd = endIntersection;
                }

                // Origins, normal and parameter carry over unchanged; only absolute positions
                // move.
                var newSurfaceItem = new SurfaceItem<T>(new LocationSnapshot(currentItem.Start.Origin, currentItemStart),
                    new LocationSnapshot(currentItem.End.Origin, currentItemEnd), currentItem.NormalToCenter,
                    currentItem.Parameter);

                surfaceItems.Add(newSurfaceItem);
            }

            return new SurfaceItemContainer<T>(surfaceItems);
        }

        /// <summary>
        /// Returns one point per item, in item order: the vertex the previous item shares with the
        /// current one. The first point is the corner between the last and first item.
        /// </summary>
        public IReadOnlyList<Vector2> GetContour()
        {
            var points = new List<Vector2>();
            SurfaceItem<T> previousSurfaceItem = _surfaceItems[_surfaceItems.Count - 1];

            foreach (SurfaceItem<T> surfaceItem in _surfaceItems)
            {
                if (previousSurfaceItem.Start.Absolute.AlmostEqual(surfaceItem.Start.Absolute) ||
                    previousSurfaceItem.Start.Absolute.AlmostEqual(surfaceItem.End.Absolute))
                {
                    points.Add(previousSurfaceItem.Start.Absolute);
                }
                else if (previousSurfaceItem.End.Absolute.AlmostEqual(surfaceItem.End.Absolute) ||
                         previousSurfaceItem.End.Absolute.AlmostEqual(surfaceItem.Start.Absolute))
                {
                    points.Add(previousSurfaceItem.End.Absolute);
                }
                else
                {
                    // Raised when two consecutive items share no endpoint.
                    throw new Exception("Invalid contour.");
                }

                previousSurfaceItem = surfaceItem;
            }

            return points;
        }

        /// <summary>
        /// Returns a new list, possibly empty. Stored normals are unit length, but the argument is
        /// compared without normalizing it.
        /// </summary>
        public IReadOnlyList<SurfaceItem<T>> ItemsByNormalToCenter(Vector2 normalToCenter)
        {
            return _surfaceItems.Where(surfaceItem => surfaceItem.NormalToCenter.AlmostEqual(normalToCenter)).ToList();
        }
    }
}
