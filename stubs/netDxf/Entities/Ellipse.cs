// Replacement for netDxf's Ellipse (not the real netDxf library): an ELLIPSE entity given by its centre, the
// full lengths of its major and minor axes, the rotation of the major axis and start and end angles (degrees).
using System;
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Ellipse : EntityObject
    {
        public Ellipse(Vector2 center, double majorAxis, double minorAxis)
        {
            Center = new Vector3(center.X, center.Y, 0);
            MajorAxis = majorAxis;
            MinorAxis = minorAxis;
        }

        public Vector3 Center { get; set; }

        public double MajorAxis { get; set; }

        public double MinorAxis { get; set; }

        /// <summary>Rotation of the major axis from the X axis, in degrees.</summary>
        public double Rotation { get; set; }

        /// <summary>Start angle in degrees, measured from the major axis.</summary>
        public double StartAngle { get; set; }

        /// <summary>End angle in degrees, measured from the major axis; equal to the start for a full ellipse.</summary>
        public double EndAngle { get; set; } = 360;

        internal override string DxfName => "ELLIPSE";

        /// <summary>The DXF parameter (eccentric anomaly) of the point at the given polar angle.</summary>
        private double Parameter(double degrees)
        {
            var radians = degrees * Math.PI / 180;
            var parameter = Math.Atan2(MajorAxis * Math.Sin(radians), MinorAxis * Math.Cos(radians));
            return parameter < 0 ? parameter + 2 * Math.PI : parameter;
        }

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            var a = MajorAxis / 2;
            var b = MinorAxis / 2;
            var rotation = Rotation * Math.PI / 180;
            var start = Parameter(StartAngle);
            var end = Parameter(EndAngle);
            if (end <= start)
                end += 2 * Math.PI;
            for (var step = 0; step <= 32; step++)
            {
                var t = start + (end - start) * step / 32;
                var x = a * Math.Cos(t);
                var y = b * Math.Sin(t);
                yield return new Vector2(
                    Center.X + x * Math.Cos(rotation) - y * Math.Sin(rotation),
                    Center.Y + x * Math.Sin(rotation) + y * Math.Cos(rotation));
            }
        }

        internal override void WriteData(DxfWriter writer)
        {
            var rotation = Rotation * Math.PI / 180;
            var a = MajorAxis / 2;
            var ratio = MajorAxis > 0 ? MinorAxis / MajorAxis : 1;
            writer.Write(100, "AcDbEllipse");
            writer.Write(10, Center);
            writer.Write(11, a * Math.Cos(rotation), a * Math.Sin(rotation), 0);
            // The format allows a ratio above 0 up to 1.
            writer.Write(40, Math.Min(1, Math.Max(1e-6, ratio)));
            var start = Parameter(StartAngle);
            var end = Parameter(EndAngle);
            var full = Math.Abs((EndAngle - StartAngle) % 360) < 1e-12;
            writer.Write(41, full ? 0 : start);
            writer.Write(42, full ? 2 * Math.PI : end);
        }
    }
}
