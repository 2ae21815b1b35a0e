// Replacement for netDxf's DxfVersion (not the real netDxf library): the DXF file version written.
namespace netDxf
{
    public enum DxfVersion
    {
        /// <summary>AutoCAD 2004 (AC1018).</summary>
        AutoCad2004,
    }
}
