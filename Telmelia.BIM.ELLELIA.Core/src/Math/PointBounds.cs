/*
 * Immutable axis-aligned integer rectangle stored as a Min and a Max corner point. It tests points
 * for containment and for contact with the border, and it grows by merging with other bounds or
 * with single points. Create and Add build the corners separately for each axis with MinPoint and
 * MaxPoint, so bounds built through them never have Min above Max on either axis. The bounds are
 * inclusive, so a point lying exactly on Min or Max counts as inside. Equality and the hash code
 * use both corners.
 */
using Telmelia.BIM.Shared.Algorithms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Core.Math
{
    public readonly struct PointBounds : IEquatable<PointBounds>
    {
        public Point Min { get; }

        public Point Max { get; }

        /// <summary>
        /// Width and Height are differences between the corners. A bounds built from a single point
        /// therefore has width 0, while IsInBounds still accepts points on that one column.
        /// </summary>
        public int Width => Max.X - Min.X;

        public int Height => Max.Y - Min.Y;

        private PointBounds(Point min, Point max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Valid only requires both corners to have non-negative coordinates. It does not check
        /// whether the rectangle has any extent.
        /// </summary>
        public bool Valid => IsPositivePoint(Min) && IsPositivePoint(Max);

        public bool IsInBounds(Point point)
        {
            return IsInBoundsX(point.X) && IsInBoundsY(point.Y);
        }

        public bool IsInBoundsX(int x)
        {
            if (x < Min.X) return false;
            if (x > Max.X) return false;

            return true;
        }

        public bool IsInBoundsY(int y)
        {
            if (y < Min.Y) return false;
            if (y > Max.Y) return false;

            return true;
        }

        public bool IsOnCorner(Point point)
        {
            return IsOnBorderX(point.X) && IsOnBorderY(point.Y);
        }

        /// <summary>
        /// Only coordinate values are compared here, not containment. For bounds (0,0)-(5,5), the
        /// point (0,9) counts as on the border because its X equals Min.X.
        /// </summary>
        public bool IsOnBorder(Point point)
        {
            return IsOnBorderX(point.X) || IsOnBorderY(point.Y);
        }

        public bool IsOnBorderX(int x)
        {
            if (x == Min.X) return true;
            if (x == Max.X) return true;

            return false;
        }

        public bool IsOnBorderY(int y)
        {
            if (y == Min.Y) return true;
            if (y == Max.Y) return true;

            return false;
        }

        public bool Equals(PointBounds other)
        {
            if (!Min.Equals(other.Min)) return false;
            if (!Max.Equals(other.Max)) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is PointBounds other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(Min, Max);
        }

        public static PointBounds Create(Point locationA, Point locationB)
        {
            var min = MinPoint(locationA, locationB);
            var max = MaxPoint(locationA, locationB);

            return new PointBounds(min, max);
        }

        public static PointBounds Create(IReadOnlyList<Point> locations)
        {
            if (locations == null) throw new ArgumentNullException(nameof(locations));
            if (locations.Count == 0) throw new ArgumentException($"Value cannot be an empty collection.", nameof(locations));

            // Aggregate folds the list pairwise, so X and Y are minimised (or maximised)
            // independently and may come from different points. For example, (3,1) and (1,4) give
            // min (1,1) and max (3,4). A one-element list returns its single point for both
            // corners.
            var min = locations.Aggregate(MinPoint);
            var max = locations.Aggregate(MaxPoint);

            return new PointBounds(min, max);
        }

        /// <summary>
        /// The union is the smallest rectangle containing both bounds.
        /// </summary>
        public static PointBounds Add(PointBounds boundsA, PointBounds boundsB)
        {
            var min = MinPoint(boundsA.Min, boundsB.Min);
            var max = MaxPoint(boundsA.Max, boundsB.Max);

            return new PointBounds(min, max);
        }

        public static PointBounds operator +(PointBounds boundsA, PointBounds boundsB)
        {
            return Add(boundsA, boundsB);
        }

        /// <summary>
        /// The bounds grow just enough to include the location. They are unchanged if the location
        /// already lies inside.
        /// </summary>
        public static PointBounds Add(PointBounds bounds, Point location)
        {
            var min = MinPoint(bounds.Min, location);
            var max = MaxPoint(bounds.Max, location);

            return new PointBounds(min, max);
        }

        public static PointBounds operator +(PointBounds bounds, Point location)
        {
            return Add(bounds, location);
        }

        /// <summary>
        /// The result is built per component and need not equal either input point.
        /// </summary>
        public static Point MinPoint(Point pointA, Point pointB)
        {
            var x = System.Math.Min(pointA.X, pointB.X);
            var y = System.Math.Min(pointA.Y, pointB.Y);

            return new Point(x, y);
        }

        public static Point MaxPoint(Point pointA, Point pointB)
        {
            var x = System.Math.Max(pointA.X, pointB.X);
            var y = System.Math.Max(pointA.Y, pointB.Y);

            return new Point(x, y);
        }

        /// <summary>
        /// Zero passes the check, so the origin counts as positive.
        /// </summary>
        public static bool IsPositivePoint(Point point)
        {
            if (point.X < 0) return false;
            if (point.Y < 0) return false;

            return true;
        }
    }
}
