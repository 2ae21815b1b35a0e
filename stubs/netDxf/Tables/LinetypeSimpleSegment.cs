// Replacement for netDxf's LinetypeSimpleSegment (not the real netDxf library): a plain dash, gap or dot.
namespace netDxf.Tables
{
    public sealed class LinetypeSimpleSegment : LinetypeSegment
    {
        public LinetypeSimpleSegment(double length)
            : base(length)
        {
        }
    }
}
