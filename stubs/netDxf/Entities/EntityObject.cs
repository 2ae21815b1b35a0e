// Replacement for netDxf's EntityObject (not the real netDxf library): the base of every drawing entity (all on
// the layer "0").
using System.Collections.Generic;
using netDxf.IO;
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public Linetype Linetype { get; set; } = Linetype.ByLayer;

        /// <summary>The DXF entity type name, e.g. LINE.</summary>
        internal abstract string DxfName { get; }

        /// <summary>The points that span the entity (for the drawing extents).</summary>
        internal abstract IEnumerable<Vector2> ExtentPoints();

        /// <summary>The group codes after the common entity data (subclass marker first).</summary>
        internal abstract void WriteData(DxfWriter writer);

        internal void Write(DxfWriter writer, string ownerHandle)
        {
            writer.Write(0, DxfName);
            writer.Write(5, writer.NewHandle());
            writer.Write(330, ownerHandle);
            writer.Write(100, "AcDbEntity");
            writer.Write(8, "0");
            if (!Linetype.IsByLayer)
                writer.Write(6, Linetype.Name);
            WriteData(writer);
        }
    }
}
