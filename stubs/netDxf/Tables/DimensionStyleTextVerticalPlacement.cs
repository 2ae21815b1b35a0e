// Replacement for netDxf's DimensionStyleTextVerticalPlacement (not the real netDxf library): DIMTAD codes.
namespace netDxf.Tables
{
    public enum DimensionStyleTextVerticalPlacement
    {
        Centered = 0,
    }
}
