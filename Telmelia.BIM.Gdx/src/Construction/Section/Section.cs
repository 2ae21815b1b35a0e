using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Construction.Section {
    /// <summary>
    /// Represents geometry of elementary profile in local 2D coordinates. See also <see cref="Polygon"/>.
    /// </summary>
    public sealed class Section {
        /// <summary>
        /// Initializes an instance of <see cref="Section"/>.
        /// </summary>
        /// <param name="polygons">Collection of polygons - parts of section.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="polygons"/> is <c>null</c>.</exception>
        public Section(IReadOnlyList<Polygon> polygons) {
            Polygons = new SectionPolygons(polygons ?? throw new ArgumentNullException(nameof(polygons)));
        }

        /// <summary>
        /// Initializes an empty instance of <see cref="Section"/>; polygons are added by their position.
        /// </summary>
        public Section() : this(new List<Polygon>()) {
        }

        /// <summary>
        /// Collection of polygons referenced by this instance.
        /// </summary>
        public SectionPolygons Polygons { get; }

        /// <summary>
        /// Returns bounds of all contours of this instance using pivot.
        /// </summary>
        /// <param name="pivot">Pivot for bounds.</param>
        /// <returns>global bounds.</returns>
        public UvRectangle Bounds(IPivot pivot) {
            if(pivot == null) {
                throw new ArgumentNullException(nameof(pivot));
            }
            // An empty section has no bounds and returns null; callers dereferencing the result
            // must handle that.
            if(!Polygons.Any()) {
                return null;
            }
            Point3D? global0 = null;
            Point3D? global1 = null;
            foreach(Polygon polygon in Polygons) {
                UvRectangle polygonBounds = polygon.Bounds(pivot);
                // Running component-wise minimum of the lower corners; the first polygon seeds it.
                global0 = global0 == null
                    ? polygonBounds.P0
                    : new Point3D(
                        Math.Min(global0.Value.X, polygonBounds.P0.X),
                        Math.Min(global0.Value.Y, polygonBounds.P0.Y),
                        Math.Min(global0.Value.Z, polygonBounds.P0.Z)
                    );
                // Running component-wise maximum of the upper corners.
                global1 = global1 == null
                    ? polygonBounds.P1
                    : new Point3D(
                        Math.Max(global1.Value.X, polygonBounds.P1.X),
                        Math.Max(global1.Value.Y, polygonBounds.P1.Y),
                        Math.Max(global1.Value.Z, polygonBounds.P1.Z)
                    );
            }
            if(global0 == null) {
                return null;
            }
            // Same corner-to-extent conversion as Polygon.Bounds, applied to the combined box.
            Pivot pivotIn = new Pivot
            {
                X = Vector3D.UnitVectorX * (global1.Value.AsPositionVector().GetScalarProduct(pivot.X) - global0.Value.AsPositionVector().GetScalarProduct(pivot.X)),
                Y = Vector3D.UnitVectorY * (global1.Value.AsPositionVector().GetScalarProduct(pivot.Y) - global0.Value.AsPositionVector().GetScalarProduct(pivot.Y))
            };
            return new UvRectangle(global0.Value, pivotIn);
        }
    }
}
