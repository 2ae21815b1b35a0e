/*
 * Reads a metadata XML root into a Metadata object. The schema version and export timestamp come
 * from direct children of the root. The file version, product version and program name come from
 * the SimpleAsBim child, and all of them are passed to MetadataFactory.CreateElleLia. A missing
 * required element makes GetElementOrThrow abort the import.
 */
using System;
using System.Globalization;
using System.Xml;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA
{
    public sealed class ElleliaMetadataImporter : XmlImporter<Metadata> 
    {
        protected override Metadata Import(XmlElement rootElement, string workingDirectory)
        {
            // Version.Parse needs two to four dot-separated numbers, for example "2.1"; a lone "2"
            // throws.
            var schemaVersion = Version.Parse(rootElement.GetElementOrThrow("Version").InnerText);
            var exportTimestamp = DateTime.Parse(rootElement.GetElementOrThrow("ExportTimestamp").InnerText, CultureInfo.InvariantCulture);
            var fileFormatNode = rootElement.GetElementOrThrow("SimpleAsBim");
            var fileVersion = fileFormatNode.GetElementOrThrow("FileVersion").InnerText;
            var productVersion = fileFormatNode.GetElementOrThrow("ProductVersion").InnerText;
            // ReSharper disable once UnusedVariable
            var manufacturerName = fileFormatNode.GetElementOrThrow("Manufacturer").InnerText;
            var programName = fileFormatNode.GetElementOrThrow("ProgramName").InnerText;

            return MetadataFactory.CreateElleLia(schemaVersion, fileVersion, productVersion, exportTimestamp, programName);
        }
    }
}
