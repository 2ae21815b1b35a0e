// Replacement for netDxf's DrawingUnits (not the real netDxf library): the $INSUNITS codes of the DXF format.
namespace netDxf.Units
{
    public enum DrawingUnits
    {
        Millimeters = 4,
    }
}
