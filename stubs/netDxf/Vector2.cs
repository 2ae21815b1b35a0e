// Replacement for netDxf's Vector2 (not the real netDxf library): a 2D point or vector in double precision.
using System;

namespace netDxf
{
    public readonly struct Vector2
    {
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static Vector2 UnitX => new Vector2(1, 0);

        /// <summary>
        /// The angle, in radians from 0 to 2π, of the line that runs from u to v, measured from the X axis.
        /// </summary>
        public static double Angle(Vector2 u, Vector2 v)
        {
            var angle = Math.Atan2(v.Y - u.Y, v.X - u.X);
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

        public static Vector2 operator *(Vector2 a, double factor) => new Vector2(a.X * factor, a.Y * factor);

        public static double Dot(Vector2 a, Vector2 b) => a.X * b.X + a.Y * b.Y;
    }
}
