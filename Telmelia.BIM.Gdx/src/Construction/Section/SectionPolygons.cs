using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction.Section {
    /// <summary>
    /// The polygons of a <see cref="Section"/> in their order. A polygon's position is its key: the
    /// provider tags each polygon's tessellation and surface by it.
    /// </summary>
    public sealed class SectionPolygons : IReadOnlyList<Polygon> {
        private readonly List<Polygon> _polygons;

        public SectionPolygons(IEnumerable<Polygon> polygons) {
            _polygons = new List<Polygon>(polygons ?? throw new ArgumentNullException(nameof(polygons)));
        }

        /// <summary>
        /// Puts the polygon at the given position (at most <see cref="Count"/>); later polygons move
        /// one position on.
        /// </summary>
        public void Add(int position, Polygon polygon) {
            _polygons.Insert(position, polygon ?? throw new ArgumentNullException(nameof(polygon)));
        }

        public Polygon this[int index] => _polygons[index];

        public int Count => _polygons.Count;

        public IEnumerator<Polygon> GetEnumerator() => _polygons.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
