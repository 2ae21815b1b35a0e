// Replacement for netDxf's HeaderVariables (not the real netDxf library): the drawing variables of the HEADER section.
using netDxf.Units;

namespace netDxf.Header
{
    public sealed class HeaderVariables
    {
        /// <summary>
        /// $INSUNITS: the units the drawing's coordinates are in, used when it is inserted into another drawing.
        /// </summary>
        public DrawingUnits InsUnits { get; set; }
    }
}
