// Replacement for netDxf's Vector3 (not the real netDxf library): a 3D point in double precision.
using System;

namespace netDxf
{
    public readonly struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public override string ToString() => FormattableString.Invariant($"{X};{Y};{Z}");
    }
}
