/*
 * Builds an L2B zip in the given folder and returns its path. The zip holds a metadata entry, a
 * registry entry whose one project points at Projects/1.xml, and that project file with one
 * Elevation per tuple. Only each elevation's name, GUID and width vary; height, system and
 * category stay fixed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>An L2B file as LogiKal exports it: one project with the given window elevations.</summary>
    internal static class L2BArchive
    {
        /// <summary>
        /// With no tuples the ElevationList is empty; the directory must already exist, as the zip
        /// file is created inside it.
        /// </summary>
        public static string Write(string directory, params (Guid Guid, string Name, int Width)[] elevations)
        {
            // Each call builds a new Address with eleven empty children, one per address role.
            XElement Address() => new XElement("Address", new[] { "Salutation", "Name1", "Name2", "Street", "City", "Country", "Fao", "Phone1", "Phone2", "Telefax", "Email" }
                .Select(name => new XElement(name, string.Empty)));

            // The Location attribute must name the same entry, Projects/1.xml, that is written
            // below.
            var registry = new XElement("ProjectRegistry", new XElement("Projects",
                new XElement("Project", new XAttribute("ID", "1"), new XAttribute("Location", "Projects/1.xml"),
                    new XElement("ProjectName", "Rathaus"), new XElement("ProjectGuid", Guid.NewGuid()), new XElement("QuotationNumber", "A-17"),
                    new XElement("JobNumber", "J-4"), new XElement("PersonInCharge", "Ms. Berg"),
                    new XElement("Addresses", new[] { "Customer", "Project", "Shipping", "Architect" }.Select(role => new XElement(role, Address()))))));
            var metadata = new XElement("MetaInformation", new XElement("DocumentVersion", "1.12.0.0"), new XElement("ExportTimestamp", "2024-03-01T10:00:00"),
                new XElement("LogiKal", new XElement("FileVersion", "12.1"), new XElement("ProductVersion", "12.1.4")));
            // Each instance is described as the name plus ".1", so "Pos 1" gives "Pos 1.1".
            var project = new XElement("Project", new XElement("ElevationList", elevations.Select(elevation =>
                new XElement("Elevation", new XAttribute("RevitID", "-1"), new XAttribute("ProfMemXml", elevation.Name + ".xml"),
                    new XElement("Name", elevation.Name),
                    new XElement("Guid", elevation.Guid),
                    new XElement("Category", 2),
                    new XElement("Width", elevation.Width),
                    new XElement("Height", "1480"),
                    new XElement("System", "AWS 75"),
                    new XElement("SystemType", "0"),
                    new XElement("Instances",
                        new XElement("Instance", new XElement("Guid", Guid.NewGuid()), new XElement("Description", elevation.Name + ".1"),
                            new XElement("RevitLink", new XElement("IsLinked", "0"),
                                new XElement("LinkedElement", new XElement("RevitInstanceId", "-1"), new XElement("RevitInstanceUuid", string.Empty)))))))));

            // A GUID file name makes each call a new archive.
            var file = Path.Combine(directory, Guid.NewGuid().ToString("N") + ".L2B");
            using (var archive = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                foreach (var (name, content) in new[] { ("Metadata.xml", metadata.ToString()), ("LogiKalExport.xml", registry.ToString()), ("Projects/1.xml", project.ToString()) })
                {
                    // UTF8Encoding(false) writes the XML text without a byte order mark.
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
                        writer.Write(content);
                }
            }

            return file;
        }
    }
}
