/*
 * Contract for writing an IfcExportModel to the given file name.
 */
namespace Telmelia.BIM.ELLELIA.IFC
{
    public interface IIfcExporter
    {
        void Export(string fileName, IfcExportModel exportModel);
    }
}
