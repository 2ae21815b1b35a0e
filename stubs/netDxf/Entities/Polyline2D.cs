// Replacement for netDxf's Polyline2D (not the real netDxf library): a light-weight polyline (LWPOLYLINE).
using System;
using System.Collections.Generic;
using System.Linq;
using netDxf.IO;

namespace netDxf.Entities
{
    public sealed class Polyline2D : EntityObject
    {
        public Polyline2D(IEnumerable<Polyline2DVertex> vertexes, bool isClosed = false)
        {
            if (vertexes == null)
                throw new ArgumentNullException(nameof(vertexes));
            Vertexes = vertexes.ToList();
            IsClosed = isClosed;
        }

        public List<Polyline2DVertex> Vertexes { get; }

        public bool IsClosed { get; set; }

        internal override string DxfName => "LWPOLYLINE";

        internal override IEnumerable<Vector2> ExtentPoints() => Vertexes.Select(vertex => vertex.Position);

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbPolyline");
            writer.Write(90, Vertexes.Count);
            writer.Write(70, IsClosed ? 1 : 0);
            foreach (var vertex in Vertexes)
            {
                writer.Write(10, vertex.Position.X);
                writer.Write(20, vertex.Position.Y);
                if (vertex.Bulge != 0)
                    writer.Write(42, vertex.Bulge);
            }
        }
    }

    /// <summary>A vertex of a <see cref="Polyline2D"/>; the bulge is the tangent of a quarter of the arc's angle to the next vertex.</summary>
    public sealed class Polyline2DVertex
    {
        public Polyline2DVertex(Vector2 position, double bulge = 0)
        {
            Position = position;
            Bulge = bulge;
        }

        public Vector2 Position { get; set; }

        public double Bulge { get; set; }
    }
}
