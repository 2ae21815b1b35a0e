/*
 * Vector3D extensions for projection, squared length, conversion to Point3D, a planar
 * perpendicular dot product and dropping Z; Point3DExtension's line projection builds on the
 * projection here.
 */
using Telmelia.BIM.Gdx.Spatial;
using System;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public static class Vector3DExtension
    {
        /// <summary>
        /// Returns the part of vector along otherVector, (a·b / |b|²)·b. For (2,2,0) onto (4,0,0)
        /// that is 8 / 16 · (4,0,0) = (2,0,0). Either input being zero within DoubleEps.Sp7 throws.
        /// </summary>
        public static Vector3D GetScalarProjectionOn(this Vector3D vector, Vector3D otherVector)
        {
            if (vector.AlmostEqual(Vector3D.ZeroVector, DoubleEps.Sp7) ||
                otherVector.AlmostEqual(Vector3D.ZeroVector, DoubleEps.Sp7))
            {
                throw new ArgumentException("ZeroVectors are not allowed as input.");
            }

            return (vector.GetScalarProduct(otherVector) / otherVector.LengthSquared()) * otherVector;
        }

        /// <summary>
        /// Calculates squared length of <see cref="Vector3D"/>.
        /// </summary>
        public static double LengthSquared(this Vector3D vector3D)
        {
            return vector3D.Length * vector3D.Length;
        }

        /// <summary>
        /// Converts <see cref="Vector3D"/> into <seealso cref="Point3D"/>.
        /// </summary>
        public static Point3D ToPoint3D(this Vector3D vector3D)
        {
            return new Point3D(vector3D.X, vector3D.Y, vector3D.Z);
        }

        /// <summary>
        /// Uses only X and Y, giving the Z of a planar cross product: (1,0) with (0,1) gives 1, and
        /// the reverse order gives -1.
        /// </summary>
        public static double GetPerpDotProduct(this Vector3D vector3D, Vector3D other)
        {
            return vector3D.X * other.Y - vector3D.Y * other.X;
        }

        public static Vector3D WithoutZ(this Vector3D point)
        {
            return new Vector3D(point.X, point.Y, 0);
        }
    }
}
