// Replacement for netDxf's LinetypeSegment (not the real netDxf library): one element of a line type pattern.
namespace netDxf.Tables
{
    public abstract class LinetypeSegment
    {
        protected LinetypeSegment(double length)
        {
            Length = length;
        }

        /// <summary>Positive: a dash, negative: a gap, 0: a dot (drawing units).</summary>
        public double Length { get; }
    }
}
