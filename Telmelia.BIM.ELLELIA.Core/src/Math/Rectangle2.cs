/*
 * Axis-aligned 2D rectangle stored as its minimum and maximum corners, with union, point
 * containment, overlap tests and a bounding box built from a list of points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Core.Math
{
    public readonly struct Rectangle2
    {
        /// <summary>
        /// Sorts the corners per axis, so (4,1) and (2,3) give P0 (2,1) and P1 (4,3), with Width 2
        /// and Height 2.
        /// </summary>
        public Rectangle2(Vector2 p0, Vector2 p1)
        {
            P0 = Vector2.Min(p0, p1);
            P1 = Vector2.Max(p0, p1);
        }

        public Vector2 P0 { get; }
        public Vector2 P1 { get; }

        public float Width => P1.X - P0.X;
        public float Height => P1.Y - P0.Y;

        /// <summary>
        /// Top here means the smaller Y.
        /// </summary>
        public Vector2 TopLeft => P0;
        public Vector2 TopRight => new Vector2(P1.X, P0.Y);

        public Vector2 BottomLeft => new Vector2(P0.X, P1.Y);
        public Vector2 BottomRight => P1;

        public static Rectangle2 Union(Rectangle2 rectangle0, Rectangle2 rectangle1)
        {
            var p0 = Vector2.Min(rectangle0.P0, rectangle1.P0);
            var p1 = Vector2.Max(rectangle0.P1, rectangle1.P1);

            return new Rectangle2(p0, p1);
        }

        /// <summary>
        /// True only when both corners sit at the origin, so a zero-size rectangle anywhere else is
        /// not empty.
        /// </summary>
        public bool IsEmpty => 
            P0.AlmostEqual(Vector2.Zero, 1e-7f) && 
            P1.AlmostEqual(Vector2.Zero, 1e-7f);

        /// <summary>
        /// Bounds are inclusive: a point on the border is contained, and in IntersectsWith
        /// rectangles that only touch count as intersecting.
        /// </summary>
        public bool Contains(Vector2 point) => 
                point.X >= P0.X && point.X <= P1.X && 
                point.Y >= P0.Y && point.Y <= P1.Y;

        public bool IntersectsWith(Rectangle2 other) => 
                !(other.P0.X > P1.X) && 
                !(other.P1.X < P0.X) && 
                !(other.P0.Y > P1.Y) && 
                !(other.P1.Y < P0.Y);

        public static Rectangle2 Create(IReadOnlyList<Vector2> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // Aggregate without a seed throws on an empty sequence, so an empty list returns Empty
            // instead.
            if (points.Count == 0)
            {
                return Empty;
            }

            var p0 = points.Aggregate(Vector2.Min);
            var p1 = points.Aggregate(Vector2.Max);
            
            return new Rectangle2(p0, p1);
        }

        public static Rectangle2 Empty { get; } = new Rectangle2(Vector2.Zero, Vector2.Zero);
    }
}
