// Replacement for netDxf's Arc (not the real netDxf library): an ARC entity, counter-clockwise from the
// start angle to the end angle (degrees).
using System;
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Arc : EntityObject
    {
        public Arc(Vector2 center, double radius, double startAngle, double endAngle)
        {
            Center = new Vector3(center.X, center.Y, 0);
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Vector3 Center { get; set; }

        public double Radius { get; set; }

        /// <summary>
        /// Angles are kept exactly as given in this stub, while netDxf's Arc brings StartAngle and
        /// EndAngle into the 0 to 360 range when they are set.
        /// </summary>
        public double StartAngle { get; set; }

        public double EndAngle { get; set; }

        internal override string DxfName => "ARC";

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            // The end points and every quadrant point the arc passes.
            var start = Normalize(StartAngle);
            var sweep = Normalize(EndAngle - StartAngle);
            if (sweep == 0)
                sweep = 360;
            yield return PointAt(start);
            yield return PointAt(start + sweep);
            for (var quadrant = 0; quadrant < 720; quadrant += 90)
            {
                if (quadrant > start && quadrant < start + sweep)
                    yield return PointAt(quadrant);
            }
        }

        private Vector2 PointAt(double degrees)
        {
            var radians = degrees * Math.PI / 180;
            return new Vector2(Center.X + Radius * Math.Cos(radians), Center.Y + Radius * Math.Sin(radians));
        }

        private static double Normalize(double degrees)
        {
            degrees %= 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbCircle");
            writer.Write(10, Center);
            writer.Write(40, Radius);
            writer.Write(100, "AcDbArc");
            writer.Write(50, StartAngle);
            writer.Write(51, EndAngle);
        }
    }
}
