/*
 * Maps an IFC schema version to an exporter; only Ifc4 is supported, and each call returns a new
 * Ifc4Exporter.
 */
namespace Telmelia.BIM.ELLELIA.IFC
{
    public static class IfcExporterFactory
    {
        public static IIfcExporter Create(IfcVersion ifcVersion)
        {
            // Ifc2x3 throws NotImplementedException with the member name as its message. Any
            // unlisted value, such as a cast integer, throws ArgumentOutOfRangeException.
            return ifcVersion switch
            {
                IfcVersion.Ifc2x3 => throw new NotImplementedException(Enum.GetName(typeof(IfcVersion), IfcVersion.Ifc2x3)),
                IfcVersion.Ifc4 => new Ifc4Exporter(),
                _ => throw new ArgumentOutOfRangeException(nameof(ifcVersion), ifcVersion, null),
            };
        }
    }
}
