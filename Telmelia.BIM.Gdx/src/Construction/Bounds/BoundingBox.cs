using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    /// <summary>
    /// Representing an axis aligned oriented bounding box
    /// </summary>
    public sealed class BoundingBox : ITransformable
    {
        /*    y
            2 | 3   
       7------------6
      /|6   /| 7   /|
   4 /03--/--|-1  / |   x
    /  |   5 /   / 5 |   
   4---|---012   |11
    8  | 9       |   
       |        / 10
       |       /
       4------5 
             z  */

        public const int Vertex000 = 000;
        /// <summary>
        /// Each index reads as bits: bit 0 is x, bit 1 is y and bit 2 is z. It matches the order
        /// returned by GetVertices.
        /// </summary>
        public const int Vertex100 = 001;
        public const int Vertex010 = 002;
        public const int Vertex110 = 003;
        public const int Vertex001 = 004;
        public const int Vertex101 = 005;
        public const int Vertex011 = 006;
        public const int Vertex111 = 007;

        public BoundingBox(CoordinateSystem system)
        {
            System = system ?? throw new ArgumentNullException(nameof(system));
        }

        /// <summary>
        /// Coordinate system spanned by x, y and z axes each containing the vector that spans over the respective axis
        /// </summary>
        public CoordinateSystem System { get; private set; }


        /// <summary>
        /// Transform the given bounding box with a given matrix.
        /// Actually, this transforms the spanning coordinate system to represent the offsets 
        /// orientation in the given coordinate system defined by the given matrix.
        /// </summary>
        /// <param name="matrix"> The matrix to transform the box with.</param>
        public void Transform(Matrix3D matrix)
        {
            // Only the spanning frame moves. The box stays a parallelepiped along the transformed
            // axes, which need not be world-aligned.
            System.Transform(matrix);
        }

        /// <summary>
        /// Merges the given <paramref name="other"/> bounding box into this
        /// </summary>
        /// <param name="other">The other bounding box</param>
        public void Merge(BoundingBox other)
        {
            if (other == null)
                return;

            Point3D[] thisVertices = GetVertices();
            Point3D[] otherVertices = other.GetVertices();

            double minX = thisVertices.First().X;
            double maxX = thisVertices.First().X;

            double minY = thisVertices.First().Y;
            double maxY = thisVertices.First().Y;

            double minZ = thisVertices.First().Z;
            double maxZ = thisVertices.First().Z;

            foreach (Point3D vertex in thisVertices)
            {
                if (minX.CompareWith(vertex.X, double.Epsilon) == 1)
                    minX = vertex.X;

                if (minY.CompareWith(vertex.Y, double.Epsilon) == 1)
                    minY = vertex.Y;

                if (minZ.CompareWith(vertex.Z, double.Epsilon) == 1)
                    minZ = vertex.Z;

                if (maxX.CompareWith(vertex.X, double.Epsilon) == -1)
                    maxX = vertex.X;

                if (maxY.CompareWith(vertex.Y, double.Epsilon) == -1)
                    maxY = vertex.Y;

                if (maxZ.CompareWith(vertex.Z, double.Epsilon) == -1)
                    maxZ = vertex.Z;
            }

            foreach (Point3D vertex in otherVertices)
            {
                if (minX.CompareWith(vertex.X, double.Epsilon) == 1)
                    minX = vertex.X;

                if (minY.CompareWith(vertex.Y, double.Epsilon) == 1)
                    minY = vertex.Y;

                if (minZ.CompareWith(vertex.Z, double.Epsilon) == 1)
                    minZ = vertex.Z;

                if (maxX.CompareWith(vertex.X, double.Epsilon) == -1)
                    maxX = vertex.X;

                if (maxY.CompareWith(vertex.Y, double.Epsilon) == -1)
                    maxY = vertex.Y;

                if (maxZ.CompareWith(vertex.Z, double.Epsilon) == -1)
                    maxZ = vertex.Z;
            }

            // The pivot is attached before its axes are set. This works because CoordinateSystem
            // is given the pivot instance, which is then changed in place.
            Pivot pivot = new Pivot();
            this.System = new CoordinateSystem(new Point3D(minX, minY, minZ), pivot);
            // The axes span the extents. For example min (0,0,0) and max (2,3,1) give X = (2,0,0),
            // Y = (0,3,0) and Z = (0,0,1).
            pivot.X = Vector3D.UnitVectorX * (maxX - minX);
            pivot.Y = Vector3D.UnitVectorY * (maxY - minY);
            pivot.Z = Vector3D.UnitVectorZ * (maxZ - minZ);
        }

        /// <summary>
        /// Gets the 8 corner vertices of the box with
        /// 000 as minimal point (in local space) and
        /// 111 as maximal point (in local space), where the vector from 111 to 000 represents the diagonal over the boundautyPlane.
        /// </summary>
        /// <returns></returns>
        public Point3D[] GetVertices()
        {
            IPivot pivot = System.Pivot;

            Vector3D x = pivot.X;
            Vector3D y = pivot.Y;
            Vector3D z = pivot.Z;

            // Corners are origin plus sums of the spanning axes, so m111 = origin + x + y + z.
            Point3D m000 = System.Zero;

            Point3D m001 = m000 + x;
            Point3D m010 = m000 + y;
            Point3D m011 = m001 + y;

            Point3D m100 = m000 + z;
            Point3D m101 = m001 + z;
            Point3D m110 = m010 + z;
            Point3D m111 = m011 + z;

            return new[]
            {
                m000,
                m001,
                m010,
                m011,
                m100,
                m101,
                m110,
                m111
            };
        }

        /// <summary>
        /// Gets the 12 edges of the box in 8 points where all orientations are in their local space.
        /// </summary>
        /// <returns>An array containing each edge as a tuple with its corresponding vertices.</returns>
        public (Point3D vertex1, Point3D vertex2)[] GetEdges()
        {
            // Edges 0–3 run along x, edges 4–7 along y and edges 8–11 along z.
            Point3D[] vertices = GetVertices();

            return new[]
            {
                (vertices[0], vertices[1]), //0
                (vertices[2], vertices[3]), //1
                (vertices[4], vertices[5]), //2
                (vertices[6], vertices[7]), //3
                (vertices[0], vertices[2]), //4
                (vertices[1], vertices[3]), //5
                (vertices[4], vertices[6]), //6
                (vertices[5], vertices[7]), //7
                (vertices[0], vertices[4]), //8
                (vertices[1], vertices[5]), //9
                (vertices[2], vertices[6]), //10
                (vertices[3], vertices[7]), //11
            };
        }

        /// <summary>
        /// Classify the given point in 3D with respect to this bounds box by
        /// testing all the axis if the point is in range of the relative offsets of this bounding box.
        /// </summary>
        /// <param name="p">The point in 3D spac</param>
        /// <param name="boundaryRadius">The radius size between the boundary planes of this bounding box</param>
        /// <returns>
        /// &lt; 0 if the point is outside this bounds,
        /// == 0 if the point is on the bounds edge,
        /// &gt;0 if the point is inside this bounds
        /// </returns>
        public int ClassifyPoint(Point3D p, double boundaryRadius = 0)
        {
            // A radius of 0.5 or more would make the boundary bands at 0 and 1 overlap, so the
            // inside range would vanish.
            if (boundaryRadius < 0 || boundaryRadius >= 0.5)
                throw new ArgumentOutOfRangeException(nameof(boundaryRadius), boundaryRadius,
                    "Must be at least 0 and less than 0.5.");

            // Along each axis, the projection in [-r, r] or [1-r, 1+r] counts as boundary, (r,
            // 1-r) counts as inside, and anything else counts as outside.
            double t0 = -boundaryRadius;
            double t1 = +boundaryRadius;

            double t2 = 1d - boundaryRadius;
            double t3 = 1d + boundaryRadius;

            Vector3D toPoint = p - System.Zero;

            IPivot pivot = System.Pivot;

            int xResult = ClassifyVectorAlongAxis(toPoint, pivot.X, t0, t1, t2, t3);
            if (xResult == -1)
                return -1;

            int yResult = ClassifyVectorAlongAxis(toPoint, pivot.Y, t0, t1, t2, t3);
            if (yResult == -1)
                return -1;

            int zResult = ClassifyVectorAlongAxis(toPoint, pivot.Z, t0, t1, t2, t3);
            if (zResult == -1)
                return -1;

            // Any axis with 0 (boundary) makes the product 0, and only three 1s give 1 (inside).
            return xResult * yResult * zResult;
        }

        /// <summary>
        ///  source: https://www.gamedev.net/articles/programming/general-and-gameplay-programming/swept-aabb-collision-detection-and-response-r3084/
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="t0"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <param name="t3"></param>
        /// <returns>
        /// &lt; 0 if the vector u is pointing opposite to the bound vector v,
        /// == 0 if the vector u is on the boundary where u = v * ml
        /// == 1 if the vector u is pointing at the same side as v
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int ClassifyVectorAlongAxis(Vector3D u, Vector3D v, double t0, double t1, double t2, double t3)
        {
            // The projection is compared against multiples of |v|², so a non-normalised axis maps
            // its length to the range 0..1 with no square root. A zero-length axis makes every
            // bound 0.
            double checkValue = u.GetScalarProduct(v);

            double lengthOfVAxis = v.GetScalarProduct(v);

            if (checkValue < t0 * lengthOfVAxis 
                || checkValue > t3 * lengthOfVAxis)
                return -1;

            if (checkValue > t1 * lengthOfVAxis 
                && checkValue < t2 * lengthOfVAxis)
                return 1;

            return 0;
        }
    }
}
