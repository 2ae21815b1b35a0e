// Replacement for netDxf's Circle (not the real netDxf library): a CIRCLE entity.
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Circle : EntityObject
    {
        public Circle(Vector2 center, double radius)
        {
            Center = new Vector3(center.X, center.Y, 0);
            Radius = radius;
        }

        public Vector3 Center { get; set; }

        public double Radius { get; set; }

        internal override string DxfName => "CIRCLE";

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            yield return new Vector2(Center.X - Radius, Center.Y - Radius);
            yield return new Vector2(Center.X + Radius, Center.Y + Radius);
        }

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbCircle");
            writer.Write(10, Center);
            writer.Write(40, Radius);
        }
    }
}
