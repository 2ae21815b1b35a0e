// Replacement for netDxf's DimensionStyleTextHorizontalPlacement (not the real netDxf library): DIMJUST codes.
namespace netDxf.Tables
{
    public enum DimensionStyleTextHorizontalPlacement
    {
        Centered = 0,
    }
}
