using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction.Section
{
    /// <summary>
    ///     Rectangle filling an uv-coordinate system.
    /// </summary>
    public sealed class UvRectangle : IEpsilonEquatable<UvRectangle>
    {
        /// <summary>
        /// The same Pivot instance is handed to System, so setting U or V through _pivot also
        /// changes System.Pivot and therefore P1 and AlmostEqual.
        /// </summary>
        private readonly Pivot _pivot;

        /// <summary>
        ///     Normed rectangle in the u-/v-coordinate system.
        /// </summary>
        public CoordinateSystem System { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UvRectangle"/> class.
        /// </summary>
        /// <param name="zero">The zero-point.</param>
        /// <param name="pivot">The scaling of the coordinate system.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pivot"/> is <see langword="null"/>.</exception>
        public UvRectangle(Point3D zero, Pivot pivot)
        {
            // Checked before the CoordinateSystem is built so a null pivot fails here, not inside
            // that constructor.
            _pivot = pivot ?? throw new ArgumentNullException(nameof(pivot));
            System = new CoordinateSystem(zero, _pivot);
        }

        /// <summary>
        ///     U-coordinate.
        /// </summary>
        public double U
        {
            get => _pivot.X.Length;

            // The direction comes from System.Pivot.X, which is _pivot.X itself; a length of 0
            // leaves no direction to scale, so a later set cannot restore one.
            set => _pivot.X = System.Pivot.X.Normalized * value;
        }

        /// <summary>
        ///     V-coordinate.
        /// </summary>
        public double V
        {
            get => _pivot.Y.Length;

            // Keeps the current direction of the v-axis and only changes its length, e.g. setting
            // 5 on a pivot Y of (0, 2, 0) gives (0, 5, 0).
            set => _pivot.Y = _pivot.Y.Normalized * value;
        }

        /// <summary>
        ///     Area of the rectangle.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public double Area => U * V;

        /// <summary>
        ///     First point which defines the plane.
        /// </summary>
        public Point3D P0 => System.Zero;

        /// <summary>
        ///     Second point which defines the plane.
        /// </summary>
        public Point3D P1 => P0 + System.Pivot.X + System.Pivot.Y;

        /// <inheritdoc />
        public bool AlmostEqual(UvRectangle other, double epsilon) => System.AlmostEqual(other.System, epsilon);

        ///     <summary>
        ///         Creates a polygon filling this <see cref="UvRectangle"/>.
        ///     </summary>
        ///     <param name="material">The material representing the polygon.</param>
        ///     <returns>A new instance of <see cref="Polygon"/>.</returns>
        public Polygon ToPolygon(Material material) =>
            new(new[]
            {
                new Vertex {Point = P0},
                new Vertex {Point = new Point3D(P0.X, P1.Y, P0.Z)},
                new Vertex {Point = P1},
                new Vertex {Point = new Point3D(P1.X, P0.Y, P0.Z)},
            },
            Array.Empty<IReadOnlyList<Vertex>>(), material);

        ///     <summary>
        ///         Creates a section filling this <see cref="UvRectangle"/>.
        ///     </summary>
        ///     <param name="material">The material representing the polygon.</param>
        ///     <returns>A new instance of <see cref="Section"/>.</returns>
        public Section ToSection(Material material) => new(new[] {ToPolygon(material)});
    }
}
