using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Construction.Section
{
    /// <summary>
    /// An elementary part of a section with an outer contour, inner contours and a material.
    /// </summary>
    /// <remarks>
    /// This type is not thread-safe. 
    /// </remarks>
    public sealed class Polygon : ISurfaceablePart, IEquatable<Polygon>, IEpsilonEquatable<Polygon>
    {
        /// <summary>
        /// Unique identification of this surface.
        /// </summary>
        public Guid SurfaceIdentifier { get; } = Guid.NewGuid();
        
        /// <summary>
        /// Initializes an instance of <see cref="Polygon"/> with given outer and inner contours and a material.
        /// </summary>
        /// <param name="outerContour">Outer contour of elementary section.</param>
        /// <param name="innerContours">Inner contour of elementary section.</param>
        /// <param name="material">Material.</param>
        public Polygon(IReadOnlyList<Vertex> outerContour, IReadOnlyList<IReadOnlyList<Vertex>> innerContours, Material material)
        {
            // The lists are stored as given, not copied; changing them later changes this
            // polygon's equality and hash.
            OuterContour = outerContour ?? throw new ArgumentNullException(nameof(outerContour));
            InnerContours = innerContours ?? throw new ArgumentNullException(nameof(innerContours));
            Material = material;
        }

        /// <summary>
        /// Initializes an instance of <see cref="Polygon"/> without inner contours.
        /// </summary>
        /// <param name="outerContour">Outer contour of elementary section.</param>
        /// <param name="material">Material.</param>
        public Polygon(IReadOnlyList<Vertex> outerContour, Material material)
            : this(outerContour, new List<IReadOnlyList<Vertex>>(), material)
        {
        }

        /// <summary>
        /// Gets outer contour.
        /// </summary>
        public IReadOnlyList<Vertex> OuterContour { get; }
        
        /// <summary>
        /// Gets list of inner contours.
        /// </summary>
        /// <remarks>
        /// The inner contours should have opposite winding order than <see cref="OuterContour"/>.
        /// </remarks>
        public IReadOnlyList<IReadOnlyList<Vertex>> InnerContours { get; }

        /// <summary>
        /// Gets material.
        /// </summary>
        public Material Material { get; }

        /// <summary>
        /// Computes bounds of the outer contour of this instance.
        /// </summary>
        /// <param name="pivot">Pivot matrix.</param>
        /// <returns>Bounds.</returns>
        public UvRectangle Bounds(IPivot pivot)
        {
            if(pivot == null) {
                throw new ArgumentNullException(nameof(pivot));
            }
            // An empty outer contour cannot produce bounds, so this throws instead of returning an
            // empty rectangle.
            if(OuterContour.Count == 0) {
                throw new Exception("OuterContour has 0 points");
            }
            UvRectangle result = VertexBoundingBoxCalculator.CalculateAxisAlignedBoundingBox(OuterContour.ToList());
            Point3D p0 = result.P0;
            Point3D p1 = result.P1;
            // The extent along each pivot axis is the projected difference of the corners, placed
            // on the unit X and Y vectors.
            Pivot pivotIn = new Pivot
            {
                X = Vector3D.UnitVectorX * (p1.AsPositionVector().GetScalarProduct(pivot.X) - p0.AsPositionVector().GetScalarProduct(pivot.X)),
                Y = Vector3D.UnitVectorY * (p1.AsPositionVector().GetScalarProduct(pivot.Y) - p0.AsPositionVector().GetScalarProduct(pivot.Y))
            };
            return new UvRectangle(p0, pivotIn);
        }

        /// <summary>
        /// Computes hash from contours and material.
        /// </summary>
        /// <returns>Hash.</returns>
        public override int GetHashCode() => HashCodeHelper.Generate(OuterContour, InnerContours, Material);

        /// <summary>
        /// Structural equality here does not look at SurfaceIdentifier, unlike
        /// SurfaceablePartComparer.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as Polygon);

        /// <summary>
        /// Returns status whether <paramref name="other"/> compares structurally equal with this instance.
        /// </summary>
        /// <param name="other">Other.</param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise.</returns>
        public bool Equals(Polygon other) => AlmostEqual(other, double.Epsilon);

        public bool AlmostEqual(Polygon other, double epsilon)
        {
            if(other == null) {
                return false;
            }
            
            if(ReferenceEquals(this, other)) {
                return true;
            }
            
            // Material is compared first as the cheapest way to reject.
            if(Material != other.Material) {
                return false;
            }

            if(!ContourAlmostEqual(OuterContour, other.OuterContour, epsilon)) {
                return false;
            }

            if(!ContoursAlmostEqual(InnerContours, other.InnerContours, epsilon)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inner contours must match in count and order; the same contours in another order compare
        /// unequal.
        /// </summary>
        private static bool ContoursAlmostEqual(IReadOnlyList<IReadOnlyList<Vertex>> leftContours, IReadOnlyList<IReadOnlyList<Vertex>> rightContours, double epsilon) {
            if(leftContours.Count != rightContours.Count) {
                return false;
            }
            for(int i = 0; i < leftContours.Count; i++) {
                if(!ContourAlmostEqual(leftContours[i], rightContours[i], epsilon)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Vertices are compared by index, so the same ring starting at another vertex compares
        /// unequal.
        /// </summary>
        private static bool ContourAlmostEqual(IReadOnlyList<Vertex> leftContour, IReadOnlyList<Vertex> rightContour, double epsilon) {
            if(leftContour.Count != rightContour.Count) {
                return false;
            }
            for(int i = 0; i < leftContour.Count; i++) {
                if(!leftContour[i].AlmostEqual(rightContour[i], epsilon)) {
                    return false;
                }
            }
            return true;
        }
    }
}
