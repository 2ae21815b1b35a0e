// Part of the replacement for the netDxf library (not the real library): a filled SOLID, used for the
// arrow heads in dimension blocks.
using System.Collections.Generic;
using netDxf.IO;

namespace netDxf.Entities
{
    internal sealed class Solid : EntityObject
    {
        private readonly Vector2[] _corners;

        /// <summary>A filled triangle.</summary>
        public Solid(Vector2 first, Vector2 second, Vector2 third)
        {
            _corners = new[] { first, second, third, third };
        }

        internal override string DxfName => "SOLID";

        internal override IEnumerable<Vector2> ExtentPoints() => _corners;

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbTrace");
            for (var i = 0; i < 4; i++)
                writer.Write(10 + i, _corners[i]);
        }
    }
}
