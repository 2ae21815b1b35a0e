// Replacement for netDxf's Line (not the real netDxf library): a LINE entity.
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Line : EntityObject
    {
        public Line(Vector2 startPoint, Vector2 endPoint)
        {
            StartPoint = new Vector3(startPoint.X, startPoint.Y, 0);
            EndPoint = new Vector3(endPoint.X, endPoint.Y, 0);
        }

        public Vector3 StartPoint { get; set; }

        public Vector3 EndPoint { get; set; }

        internal override string DxfName => "LINE";

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            yield return new Vector2(StartPoint.X, StartPoint.Y);
            yield return new Vector2(EndPoint.X, EndPoint.Y);
        }

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbLine");
            writer.Write(10, StartPoint);
            writer.Write(11, EndPoint);
        }
    }
}
