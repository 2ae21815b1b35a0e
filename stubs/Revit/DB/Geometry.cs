// Stand-in for the Autodesk Revit API (not the real library): the geometry types the plug-in and its family
// generation use (points, lines, element locations). Coordinates are in feet, as in Revit.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0)
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public XYZ Normalize()
        {
            var length = GetLength();
            return length == 0 ? Zero : this / length;
        }

        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;

        public XYZ CrossProduct(XYZ other) =>
            new XYZ(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

        public double DistanceTo(XYZ other) => (this - other).GetLength();

        public bool IsAlmostEqualTo(XYZ other) => DistanceTo(other) < 1e-9;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double value) => new XYZ(a.X * value, a.Y * value, a.Z * value);
        public static XYZ operator *(double value, XYZ a) => a * value;
        public static XYZ operator /(XYZ a, double value) => new XYZ(a.X / value, a.Y / value, a.Z / value);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public abstract class Curve
    {
        public abstract XYZ GetEndPoint(int index);

        public abstract double Length { get; }
    }

    /// <summary>A bound straight line between two points.</summary>
    public class Line : Curve
    {
        private readonly XYZ _start;
        private readonly XYZ _end;

        private Line(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1 is null)
                throw new ArgumentNullException(nameof(endpoint1));
            if (endpoint2 is null)
                throw new ArgumentNullException(nameof(endpoint2));
            if (endpoint1.IsAlmostEqualTo(endpoint2))
                throw new Exceptions.ArgumentException("The end points of a line must differ.");

            return new Line(endpoint1, endpoint2);
        }

        public XYZ Direction => (_end - _start).Normalize();

        public override XYZ GetEndPoint(int index)
        {
            switch (index)
            {
                case 0: return _start;
                case 1: return _end;
                default: throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public override double Length => _start.DistanceTo(_end);
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point)
        {
            Point = point ?? throw new ArgumentNullException(nameof(point));
        }

        public XYZ Point { get; }

        public double Rotation => 0;
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve)
        {
            Curve = curve ?? throw new ArgumentNullException(nameof(curve));
        }

        public Curve Curve { get; }
    }
}
