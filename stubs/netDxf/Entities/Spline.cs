// Replacement for netDxf's Spline (not the real netDxf library): a SPLINE entity from its control points,
// with a clamped uniform knot vector.
using System;
using System.Collections.Generic;
using System.Linq;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Spline : EntityObject
    {
        public Spline(IEnumerable<Vector3> controlPoints, short degree = 3)
        {
            if (controlPoints == null)
                throw new ArgumentNullException(nameof(controlPoints));
            ControlPoints = controlPoints.ToArray();
            if (ControlPoints.Length < 2)
                throw new ArgumentException("A spline needs at least two control points.", nameof(controlPoints));
            Degree = (short)Math.Min(degree, ControlPoints.Length - 1);
        }

        public Vector3[] ControlPoints { get; }

        public short Degree { get; }

        internal override string DxfName => "SPLINE";

        internal override IEnumerable<Vector2> ExtentPoints() => ControlPoints.Select(point => new Vector2(point.X, point.Y));

        internal override void WriteData(DxfWriter writer)
        {
            var count = ControlPoints.Length;
            var knotCount = count + Degree + 1;
            writer.Write(100, "AcDbSpline");
            writer.Write(70, 8);
            writer.Write(71, Degree);
            writer.Write(72, knotCount);
            writer.Write(73, count);
            writer.Write(74, 0);
            var inner = count - Degree;
            for (var i = 0; i < knotCount; i++)
            {
                var knot = i <= Degree ? 0 : i >= count ? 1 : (double)(i - Degree) / inner;
                writer.Write(40, knot);
            }
            foreach (var point in ControlPoints)
                writer.Write(10, point);
        }
    }
}
