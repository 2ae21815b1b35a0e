// Replacement for netDxf's Point (not the real netDxf library): a POINT entity.
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Point : EntityObject
    {
        public Point(double x, double y, double z)
        {
            Position = new Vector3(x, y, z);
        }

        public Vector3 Position { get; set; }

        internal override string DxfName => "POINT";

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            yield return new Vector2(Position.X, Position.Y);
        }

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbPoint");
            writer.Write(10, Position);
        }
    }
}
