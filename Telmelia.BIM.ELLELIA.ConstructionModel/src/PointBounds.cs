/*
 * Holds an axis-aligned integer rectangle as an inclusive minimum and maximum corner. Instances
 * come only from Create and Add, which pass their inputs through MinPoint and MaxPoint, so the
 * corner order holds whatever order the arguments arrive in. The in-bounds and border queries
 * compare single coordinates against those corners. The + operators widen a bounds to cover
 * another bounds or a point and return a new value, since the struct is readonly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public readonly struct PointBounds : IEquatable<PointBounds>
    {
        public Point Min { get; }
        public Point Max { get; }
        /// <summary>
        /// These are differences of corner coordinates, so bounds built from a single point have
        /// Width and Height 0, although IsInBounds accepts that point.
        /// </summary>
        public int Width => Max.X - Min.X;
        public int Height => Max.Y - Min.Y;

        /// <summary>
        /// Create and Add only call this with component-wise minima and maxima, so Min.X &lt;=
        /// Max.X and Min.Y &lt;= Max.Y hold for every instance they build.
        /// </summary>
        private PointBounds(Point min, Point max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// True when neither corner has a negative coordinate; default(PointBounds), with both
        /// corners at (0,0), counts as valid.
        /// </summary>
        public bool Valid
        {
            get
            {
                return IsPositivePoint(Min) && IsPositivePoint(Max);
            }
        }

        /// <summary>
        /// Both edges are inclusive: for Min (2,1) and Max (5,4), the point (5,4) is inside and
        /// (6,4) is not.
        /// </summary>
        public bool IsInBounds(Point point)
        {
            return IsInBoundsX(point.X) && IsInBoundsY(point.Y);
        }

        public bool IsInBoundsX(int x)
        {
            if (x < Min.X)
                return false;

            return x <= Max.X;
        }

        public bool IsInBoundsY(int y)
        {
            if (y < Min.Y)
                return false;

            return y <= Max.Y;
        }

        public bool IsOnCorner(Point point)
        {
            return IsOnBorderX(point.X) && IsOnBorderY(point.Y);
        }

        /// <summary>
        /// Only border coordinates are compared, not the extent, so with Min (2,1) and Max (5,4)
        /// the point (2,50) returns true while IsInBounds returns false.
        /// </summary>
        public bool IsOnBorder(Point point)
        {
            return IsOnBorderX(point.X) || IsOnBorderY(point.Y);
        }

        public bool IsOnBorderX(int x)
        {
            if (x == Min.X)
                return true;

            return x == Max.X;
        }

        public bool IsOnBorderY(int y)
        {
            if (y == Min.Y)
                return true;

            return y == Max.Y;
        }

        #region Equals

        public bool Equals(PointBounds other)
        {
            if (!Min.Equals(other.Min))
                return false;

            return Max.Equals(other.Max);
        }

        public override bool Equals(object? obj)
        {
            if (obj is PointBounds p)
                return Equals(p);

            return false;
        }

        /// <summary>
        /// The hash is built from the same two corners that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(Min, Max);
        }
        #endregion

        #region (+) operators

        /// <summary>
        /// The corners may come in any order: (5,1) and (2,4) give Min (2,1) and Max (5,4), so Min
        /// need not equal either input.
        /// </summary>
        public static PointBounds Create(Point locationA, Point locationB)
        {
            var min = MinPoint(locationA, locationB);
            var max = MaxPoint(locationA, locationB);
            return new PointBounds(min, max);
        }

        public static PointBounds Create(IReadOnlyList<Point> locations)
        {
            if (locations == null)
                throw new ArgumentNullException(nameof(locations));

            if (locations.Count == 0)
            { 
                throw new ArgumentException($"Value cannot be an empty collection.", nameof(locations));
            }

            // X and Y are reduced independently, so for (0,5) and (3,1) Min is (0,1), which is not
            // one of the inputs; a one-element list gives Min equal to Max.
            var min = locations.Aggregate(MinPoint);
            var max = locations.Aggregate(MaxPoint);
            return new PointBounds(min, max);
        }

        /// <summary>
        /// Returns the smallest bounds covering both, e.g. (0,0)-(2,2) plus (5,1)-(6,3) gives
        /// (0,0)-(6,3).
        /// </summary>
        public static PointBounds Add(PointBounds boundsA, PointBounds boundsB)
        {
            var min = MinPoint(boundsA.Min, boundsB.Min);
            var max = MaxPoint(boundsA.Max, boundsB.Max);
            return new PointBounds(min, max);
        }

        public static PointBounds operator +(PointBounds boundsA, PointBounds boundsB)
        {
            return PointBounds.Add(boundsA, boundsB);
        }

        public static PointBounds Add(PointBounds bounds, Point location)
        {
            var min = MinPoint(bounds.Min, location);
            var max = MaxPoint(bounds.Max, location);
            return new PointBounds(min, max);
        }

        public static PointBounds operator +(PointBounds bounds, Point location)
        {
            return PointBounds.Add(bounds, location);
        }
        #endregion

        #region Helpers

        public static Point MinPoint(Point pointA, Point pointB)
        {
            var x = Math.Min(pointA.X, pointB.X);
            var y = Math.Min(pointA.Y, pointB.Y);
            return new Point(x, y);
        }

        public static Point MaxPoint(Point pointA, Point pointB)
        {
            var x = Math.Max(pointA.X, pointB.X);
            var y = Math.Max(pointA.Y, pointB.Y);
            return new Point(x, y);
        }

        public static bool IsPositivePoint(Point point)
        {
            if (point.X < 0)
                return false;
            if (point.Y < 0)
                return false;
            return true;
        }
        #endregion
    }
}
