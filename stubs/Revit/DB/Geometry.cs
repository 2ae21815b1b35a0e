// Stand-in for the Autodesk Revit API (not the real library): the geometry types the plug-in and its family
// generation use (points, lines, arcs, element locations). Coordinates are in feet, as in Revit.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>
        /// GetLength and DistanceTo are internal in this stub, though Revit's XYZ makes both
        /// public.
        /// </summary>
        internal double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public XYZ Normalize()
        {
            var length = GetLength();
            return length == 0 ? Zero : this / length;
        }

        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;

        internal double DistanceTo(XYZ other) => (this - other).GetLength();

        public bool IsAlmostEqualTo(XYZ other, double tolerance = 1e-9) => DistanceTo(other) < tolerance;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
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
            // This stub refuses only end points closer than 1e-9 feet, unlike Revit, which refuses
            // any line shorter than the application's short curve tolerance, so a line accepted
            // here can fail in Revit.
            if (endpoint1.IsAlmostEqualTo(endpoint2))
                throw new Exceptions.ArgumentException("The end points of a line must differ.");

            return new Line(endpoint1, endpoint2);
        }

        /// <summary>
        /// Direction is internal in this stub, whereas Revit's Line.Direction is public.
        /// </summary>
        internal XYZ Direction => (_end - _start).Normalize();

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

    /// <summary>A bound arc of a circle, counter-clockwise from its start angle to its end angle (radians).</summary>
    public class Arc : Curve
    {
        private readonly XYZ _xAxis;
        private readonly XYZ _yAxis;
        private readonly double _startAngle;
        private readonly double _endAngle;

        private Arc(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            Center = center;
            Radius = radius;
            _startAngle = startAngle;
            _endAngle = endAngle;
            _xAxis = xAxis;
            _yAxis = yAxis;
        }

        /// <summary>
        /// The arc around <paramref name="center"/> in the plane of the two unit axes, from <paramref name="startAngle"/>
        /// to <paramref name="endAngle"/> measured from <paramref name="xAxis"/> towards <paramref name="yAxis"/>.
        /// </summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (center is null || xAxis is null || yAxis is null)
                throw new ArgumentNullException(center is null ? nameof(center) : xAxis is null ? nameof(xAxis) : nameof(yAxis));
            if (radius <= 1e-9)
                throw new Exceptions.ArgumentException("The radius of an arc must be positive.");
            if (endAngle <= startAngle || endAngle - startAngle >= 2 * Math.PI)
                throw new Exceptions.ArgumentException("The end angle must lie after the start angle, less than a full turn.");
            if (Math.Abs(xAxis.GetLength() - 1) > 1e-9 || Math.Abs(yAxis.GetLength() - 1) > 1e-9 || Math.Abs(xAxis.DotProduct(yAxis)) > 1e-9)
                throw new Exceptions.ArgumentException("The axes of an arc must be perpendicular unit vectors.");

            return new Arc(center, radius, startAngle, endAngle, xAxis, yAxis);
        }

        /// <summary>
        /// Center and Radius are private in this stub, while Revit's Arc exposes both publicly.
        /// </summary>
        private XYZ Center { get; }

        private double Radius { get; }

        public override XYZ GetEndPoint(int index)
        {
            switch (index)
            {
                case 0: return PointAt(_startAngle);
                case 1: return PointAt(_endAngle);
                default: throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public override double Length => Radius * (_endAngle - _startAngle);

        private XYZ PointAt(double angle)
        {
            var (x, y) = (Radius * Math.Cos(angle), Radius * Math.Sin(angle));
            return new XYZ(Center.X + x * _xAxis.X + y * _yAxis.X, Center.Y + x * _xAxis.Y + y * _yAxis.Y, Center.Z + x * _xAxis.Z + y * _yAxis.Z);
        }
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point)
        {
            Point = point ?? throw new ArgumentNullException(nameof(point));
        }

        public XYZ Point { get; }
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve ?? throw new ArgumentNullException(nameof(curve));
        }

        public Curve Curve { get; }
    }
}
