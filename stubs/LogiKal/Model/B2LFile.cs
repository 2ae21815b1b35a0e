// Stand-in for the LogiKal program (not the real LogiKal): reads the B2L files the BIM plug-in
// writes (a ZIP holding Export.xml with <BIM_Model><ProjectInformation>...) and the plain elevation
// XML of the obsolete import.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace LogiKal.StandIn.Model
{
    internal sealed class B2LElevation
    {
        public string Name { get; set; }
        public string RevitId { get; set; }
        public string FamilyType { get; set; }
        public string TypeMark { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public List<B2LInstance> Instances { get; } = new List<B2LInstance>();
    }

    internal sealed class B2LInstance
    {
        public string Mark { get; set; }
        public string LevelName { get; set; }
    }

    internal static class B2LFile
    {
        public const string ExportEntryName = "Export.xml";

        /// <summary>Checks a B2L file without importing it; gives the reason when it can't be imported.</summary>
        public static bool CanRead(byte[] content, out string reason)
        {
            return TryRead(content, out _, out reason);
        }

        public static bool TryRead(byte[] content, out IReadOnlyList<B2LElevation> elevations, out string reason)
        {
            elevations = Array.Empty<B2LElevation>();
            if (content == null || content.Length == 0)
            {
                reason = "The B2L file is empty.";
                return false;
            }

            XDocument document;
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(content), ZipArchiveMode.Read))
                {
                    var entry = archive.GetEntry(ExportEntryName);
                    if (entry == null)
                    {
                        reason = "The B2L file holds no " + ExportEntryName + ".";
                        return false;
                    }
                    using (var entryStream = entry.Open())
                    {
                        document = XDocument.Load(entryStream);
                    }
                }
            }
            catch (InvalidDataException)
            {
                reason = "The file is not a B2L file.";
                return false;
            }
            catch (XmlException exception)
            {
                reason = "The B2L file can't be read: " + exception.Message;
                return false;
            }

            return TryRead(document, out elevations, out reason);
        }

        public static bool TryRead(XDocument document, out IReadOnlyList<B2LElevation> elevations, out string reason)
        {
            elevations = Array.Empty<B2LElevation>();
            var projectInformation = document.Root?.Name == "BIM_Model" ? document.Root.Element("ProjectInformation") : null;
            if (projectInformation == null)
            {
                reason = "The B2L file holds no BIM model.";
                return false;
            }

            var levelNames = (projectInformation.Element("LevelList")?.Elements("Level") ?? Enumerable.Empty<XElement>())
                .Where(level => level.Element("Id") != null)
                .GroupBy(level => (string)level.Element("Id"))
                .ToDictionary(group => group.Key, group => (string)group.First().Element("Name"));

            var result = new List<B2LElevation>();
            foreach (var elevationElement in projectInformation.Element("ElevationList")?.Elements("Elevation") ?? Enumerable.Empty<XElement>())
            {
                var elevationType = elevationElement.Element("ElevationType");
                var elevation = new B2LElevation
                {
                    Name = (string)elevationElement.Attribute("Name"),
                    RevitId = (string)elevationElement.Attribute("BIM_UID"),
                    FamilyType = (string)elevationType?.Element("FamilyType"),
                    TypeMark = (string)elevationType?.Element("TypeMark")
                };
                foreach (var instanceElement in elevationType?.Element("Instances")?.Elements("Instance") ?? Enumerable.Empty<XElement>())
                {
                    var levelId = (string)instanceElement.Element("LevelId");
                    elevation.Instances.Add(new B2LInstance
                    {
                        Mark = (string)instanceElement.Element("Mark"),
                        LevelName = levelId != null && levelNames.TryGetValue(levelId, out var levelName) ? levelName : null
                    });
                }
                SetSize(elevation, elevationElement.Element("Grid"));
                result.Add(elevation);
            }

            if (result.Count == 0)
            {
                reason = "The B2L file holds no elevation.";
                return false;
            }

            elevations = result;
            reason = null;
            return true;
        }

        /// <summary>
        /// Reads name and unique id of the Revit document from the plain elevation XML.
        /// </summary>
        public static bool TryReadProjectInformation(XDocument document, out string name, out string uniqueId)
        {
            var projectInformation = document.Root?.Name == "BIM_Model" ? document.Root.Element("ProjectInformation") : null;
            name = (string)projectInformation?.Attribute("Name");
            uniqueId = (string)projectInformation?.Attribute("UniqueID");
            return projectInformation != null;
        }

        /// <summary>
        /// The size of the opening is the extent of its grid: the plug-in writes the outline with X
        /// along the width, Y along the height and Z = 0.
        /// </summary>
        private static void SetSize(B2LElevation elevation, XElement grid)
        {
            var nodes = grid?.Element("Nodes")?.Elements("Node").ToList();
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }

            double Extent(string axis)
            {
                var values = nodes.Select(node => double.Parse((string)node.Attribute(axis) ?? "0", CultureInfo.InvariantCulture)).ToList();
                return values.Max() - values.Min();
            }

            elevation.Width = Extent("X");
            elevation.Height = Extent("Y");
        }
    }
}
