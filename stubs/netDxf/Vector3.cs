// Replacement for netDxf's Vector3 (not the real netDxf library): a 3D point in double precision.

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
    }
}
