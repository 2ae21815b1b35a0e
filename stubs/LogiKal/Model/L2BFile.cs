// Stand-in for the LogiKal program (not the real LogiKal): writes the L2B export (a ZIP with
// Metadata.xml, the project registry LogiKalExport.xml and one elevation list per project) in the
// plainest form the plug-in's L2B importer and the preview handler read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace LogiKal.StandIn.Model
{
    internal static class L2BFile
    {
        public const string MetadataEntryName = "Metadata.xml";
        public const string RegistryEntryName = "LogiKalExport.xml";

        public static byte[] Write(ProjectRecord project, IReadOnlyList<ElevationRecord> elevations, Version programVersion)
        {
            var projectEntryName = "Project_" + project.Guid.ToString("N") + ".xml";

            var metadata = new XElement("MetaInformation",
                new XElement("DocumentVersion", "1.0"),
                new XElement("ExportTimestamp", DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture)),
                new XElement("LogiKal",
                    new XElement("FileVersion", programVersion.ToString()),
                    new XElement("ProductVersion", programVersion.ToString())));

            var registry = new XElement("ProjectRegistry",
                new XElement("Projects",
                    new XElement("Project",
                        new XAttribute("ID", "1"),
                        new XAttribute("Location", projectEntryName),
                        new XElement("ProjectName", project.Name ?? string.Empty),
                        new XElement("ProjectGuid", project.Guid.ToString("B")),
                        new XElement("QuotationNumber", project.QuotationNumber ?? string.Empty),
                        new XElement("JobNumber", project.JobNumber ?? string.Empty),
                        new XElement("PersonInCharge", project.PersonInCharge ?? string.Empty),
                        new XElement("Addresses",
                            EmptyAddress("Customer"), EmptyAddress("Project"), EmptyAddress("Shipping"), EmptyAddress("Architect")))));

            var elevationList = new XElement("ElevationList");
            foreach (var elevation in elevations)
            {
                elevationList.Add(WriteElevation(elevation));
            }

            using (var memoryStream = new MemoryStream())
            {
                using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                {
                    AddEntry(archive, MetadataEntryName, metadata);
                    AddEntry(archive, RegistryEntryName, registry);
                    AddEntry(archive, projectEntryName, new XElement("Project", elevationList));
                }
                return memoryStream.ToArray();
            }
        }

        private static XElement WriteElevation(ElevationRecord elevation)
        {
            var revitId = int.TryParse(elevation.RevitId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) && id > 0 ? id : -1;
            var finished = elevation.IsFinished ? "1" : "0";

            var instances = new XElement("Instances");
            foreach (var instance in elevation.Instances)
            {
                instances.Add(new XElement("Instance",
                    new XElement("Guid", instance.Guid.ToString("B")),
                    new XElement("Description", instance.Description ?? string.Empty),
                    new XElement("LocationInObject", instance.LocationInObject ?? string.Empty),
                    new XElement("AssignedFabricationLotName", instance.AssignedFabricationLot ?? string.Empty),
                    new XElement("RevitLink",
                        new XElement("IsLinked", "0"),
                        new XElement("LinkedElement",
                            new XElement("RevitInstanceId", "-1"),
                            new XElement("RevitInstanceUuid", string.Empty)))));
            }

            return new XElement("Elevation",
                new XAttribute("RevitID", revitId.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("ProfMemXml", string.Empty),
                new XElement("Name", elevation.Number ?? string.Empty),
                new XElement("Guid", elevation.Guid.ToString("B")),
                new XElement("VersionGuid", elevation.VersionGuid.ToString("B")),
                new XElement("InstanceComments", elevation.ShortDescription ?? string.Empty),
                new XElement("Width", elevation.Width.ToString(CultureInfo.InvariantCulture)),
                new XElement("Height", elevation.Height.ToString(CultureInfo.InvariantCulture)),
                new XElement("UValue", new XAttribute("Finished", finished), elevation.UValue.ToString(CultureInfo.InvariantCulture)),
                new XElement("System", elevation.System ?? string.Empty),
                instances);
        }

        private static XElement EmptyAddress(string kind)
        {
            var address = new XElement("Address");
            foreach (var field in new[] { "Salutation", "Name1", "Name2", "Street", "City", "Country", "Fao", "Phone1", "Phone2", "Telefax", "Email" })
            {
                address.Add(new XElement(field, string.Empty));
            }
            return new XElement(kind, address);
        }

        private static void AddEntry(ZipArchive archive, string name, XElement root)
        {
            using (var entryStream = archive.CreateEntry(name).Open())
            {
                new XDocument(root).Save(entryStream);
            }
        }
    }
}
