/*
 * Describes a plane by unit normal, a point on it and signed distance from the origin; each
 * constructor derives the missing part. Example: normal (0,0,2), point (1,1,3) gives normal
 * (0,0,1), distance 3.
 */
using Telmelia.BIM.Gdx.Spatial;
using System;

namespace Telmelia.BIM.Gdx.Construction 
{
    public sealed class Plane
    {
        public Plane(Vector3D normal, Point3D pointOnPlane)
        {
            Normal = normal.Normalized;
            PointOnPlane = pointOnPlane;
            var scalar = Normal.GetScalarProduct(pointOnPlane.AsPositionVector());
            DistanceToOrigin = Math.Sign(scalar) * (scalar * Normal).Length;
        }

        public Plane(Vector3D normal, double distanceToOrigin)
        {
            Normal = normal.Normalized;
            DistanceToOrigin = distanceToOrigin;
            var v = Normal * DistanceToOrigin;
            PointOnPlane = new Point3D(v.X, v.Y, v.Z);
        }

        public Point3D PointOnPlane { get; }
        public Vector3D Normal { get; }
        public double DistanceToOrigin { get; }

        public Plane Transformed(Matrix3D matrix)
        {
            var pointOnPlane = matrix * PointOnPlane;

            // The point takes the full matrix but the normal drops translation, then the first
            // constructor recomputes distance from the moved point.
            return new Plane(matrix.WithoutTranslation * Normal, pointOnPlane);
        }
    }
}
