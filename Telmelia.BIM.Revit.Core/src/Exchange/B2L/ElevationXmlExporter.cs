/*
 * Turns fenestration elements into an XML description of elevations. WriteToStream writes one
 * BIM_Model root holding project information, the level list and an ElevationList, taking project
 * data and levels from the first element's document. Elements are grouped by type Id, and each
 * group yields one Elevation element. That element's content is either grid XML stored on a
 * simple-origin element or a Grid built by the first shape builder that accepts the group's
 * reference element. The reference element supplies the header and type data, and every element in
 * the group is listed as an Instance. Node and edge Ids are fresh random Guids, so two exports of
 * the same model differ in those Ids.
 */
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Math;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using XmlAttribute = System.Xml.Linq.XAttribute;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L
{
    /// <summary>
    /// Creates non-Logikal XML from <see cref="FenestrationElement{T}"/>.
    /// </summary>
    public sealed class ElevationXmlExporter<T> where T : class
    {
        /// <summary>
        /// Builders are tried in list order, and the first whose CanBuild accepts an element
        /// supplies its shape, so the order decides which builder wins when several accept the same
        /// element.
        /// </summary>
        private readonly IReadOnlyList<IElevationShapeBuilder<T>> _elevationShapeBuilder;



        /// <summary>
        /// Creates a new instance of the ElevationXmlExporter class.
        /// </summary>
        /// <param name="elevationShapeBuilder">The builder used to grab the 3D grid of a fenestration element.</param>
        public ElevationXmlExporter(IReadOnlyList<IElevationShapeBuilder<T>> elevationShapeBuilder)
        {
            _elevationShapeBuilder = elevationShapeBuilder ?? throw new ArgumentNullException(nameof(elevationShapeBuilder));
        }



        /// <summary>
        /// Writes the specified collection of elevation xml elements into the stream.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="elevationXmlElements">The elevation xml elements to write.</param>
        public void WriteToStream(Stream stream, params ElevationXmlElement<T>[] elevationXmlElements)
        {
            // An empty array is rejected because First() below needs at least one element.
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            if (elevationXmlElements == null)
                throw new ArgumentNullException(nameof(elevationXmlElements));
            if (elevationXmlElements.Length == 0)
                throw new ArgumentException("Value cannot be an empty collection.", nameof(elevationXmlElements));

            XmlWriterSettings settings = CreateWriterSettings();
            // Disposing the writer at the end of the block flushes the output; with the default
            // CloseOutput setting, the caller's stream stays open.
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                // Only the first element's document is consulted, so its project fields and levels
                // stand for the whole export regardless of which documents later elements come
                // from.
                ElementDocument elementDocument = elevationXmlElements.First().FenestrationElement.ElementDocument;
                XElement projectInformationElement = new XElement("ProjectInformation",
                    new XmlAttribute("Name", elementDocument.ElementProject.Name),
                    new XmlAttribute("UniqueID", elementDocument.UniqueId.ToString("D")),
                    new XmlAttribute("OrganizationName", elementDocument.ElementProject.OrganizationName),
                    new XmlAttribute("BuildingName", elementDocument.ElementProject.BuildingName),
                    new XmlAttribute("Author", elementDocument.ElementProject.Author),
                    new XmlAttribute("ClientName", elementDocument.ElementProject.ClientName));

                // LevelList precedes ElevationList inside ProjectInformation and holds all of the
                // document's levels, not only those used by the exported elements.
                projectInformationElement.Add(ExportLevelList(elementDocument.Levels));
                projectInformationElement.Add(ExportElevationList(elevationXmlElements));

                XElement modelDescriptor =
                    new XElement("BIM_Model", projectInformationElement);

                modelDescriptor.WriteTo(writer);
            }
        }

        /// <summary>
        /// Amount repeats the level count, and elevations use the invariant culture, so 3.5 is
        /// written as "3.5" on any machine locale.
        /// </summary>
        private static XElement ExportLevelList(IReadOnlyList<ElementLevel> levels)
        {
            XElement levelListXml = new XElement("LevelList",
                new XmlAttribute("Amount", levels.Count.ToString()));
            foreach(ElementLevel level in levels)
            {
                XElement levelElement = new XElement("Level",
                    new XElement("Id", level.LevelId.Id.ToString()),
                    new XElement("UUID", level.LevelId.UniqueId),
                    new XElement("Name", level.LevelId.Name),
                    new XElement("Elevation", level.Elevation.ToString(CultureInfo.InvariantCulture)),
                    new XElement("ProjectElevation", level.ProjectElevation.ToString(CultureInfo.InvariantCulture)));

                levelListXml.Add(levelElement);
            }
            return levelListXml;
        }

        /// <summary>
        /// Elements are collected into lists keyed by their type's numeric Id through AddNested,
        /// and each list becomes one Elevation element.
        /// </summary>
        private XElement ExportElevationList(IReadOnlyList<ElevationXmlElement<T>> elevationXmlElements)
        {
            Dictionary<long, List<ElevationXmlElement<T>>> elementTypeElementsMap =
                new Dictionary<long, List<ElevationXmlElement<T>>>();

            foreach (ElevationXmlElement<T> exportedElement in elevationXmlElements)
                elementTypeElementsMap.AddNested(exportedElement.FenestrationElement.TypeId.Id, exportedElement);

            XElement exportElement = new XElement("ElevationList");
            foreach (KeyValuePair<long, List<ElevationXmlElement<T>>> entry in elementTypeElementsMap)
                exportElement.Add(ExportFenestrationElementXml(entry.Value));
            return exportElement;
        }

        private XElement ExportFenestrationElementXml(IReadOnlyList<ElevationXmlElement<T>> elevationXmlElements)
        {
            if (elevationXmlElements == null)
                throw new ArgumentNullException(nameof(elevationXmlElements));
            if (elevationXmlElements.Count == 0)
                throw new ArgumentException("Value cannot be an empty collection.", nameof(elevationXmlElements));

            // The reference element decides the grid source and the header; uniqueElement is true
            // only when exactly one element in the group is explicitly exported.
            GetTemplateElevation(elevationXmlElements, out var referenceElement, out bool uniqueElement);

            var elevationXml = ExportElevationXml(referenceElement);
            var elevationTypeXml = new XElement("ElevationType");
            // ElevationType goes ahead of the Grid or parsed content already present; it is filled
            // later, which still changes this same child because it was added without a parent and
            // so is not copied.
            elevationXml.AddFirst(elevationTypeXml);

            FillElevationHeader(elevationXml, referenceElement, uniqueElement);
            FillElevationType(elevationTypeXml, referenceElement, elevationXmlElements);
            return elevationXml;
        }

        private XElement ExportElevationXml(FenestrationElement<T> referenceElement)
        {
            // Stored grid XML is reused as is: the parsed document's root must be named Elevation,
            // otherwise Element returns null and an XmlSchemaException is thrown; header
            // attributes set afterwards replace or add to that parsed element's attributes.
            if (referenceElement.ElementOrigin is SimpleAsBimElementOrigin simpleAsBimElementOrigin &&
                !string.IsNullOrEmpty(simpleAsBimElementOrigin.GridXml))
            {
                return XDocument.Parse(simpleAsBimElementOrigin.GridXml).Element("Elevation") ??
                       throw new XmlSchemaException("Elevation");
            }

            // Without stored XML the grid comes from the element's shape, and an element that no
            // builder accepts yields a Grid with empty Nodes and Edges.
            var grid = CreateGridXml(GetElevationGrid(referenceElement));
            return new XElement("Elevation", grid);
        }

        private ElevationShape GetElevationGrid(FenestrationElement<T> fenestrationElement)
        {
            foreach (IElevationShapeBuilder<T> elevationShapeBuilder in _elevationShapeBuilder)
                if (elevationShapeBuilder.CanBuild(fenestrationElement))
                    return elevationShapeBuilder.Build(fenestrationElement);
            
            return ElevationShape.Empty;
        }

        /// <summary>
        /// Explicitly exported elements take priority as the template: with two explicit elements
        /// among three, the first explicit one is the reference and uniqueElement is false; with
        /// exactly one it is true; with none, the group's first element is used and uniqueElement
        /// is false.
        /// </summary>
        private static void GetTemplateElevation(IReadOnlyList<ElevationXmlElement<T>> elevationXmlElements, out FenestrationElement<T> referenceElement, out bool uniqueElement)
        {
            List<ElevationXmlElement<T>> logikalExportList = 
                elevationXmlElements.Where(exportedElement => exportedElement.ExplicitExported).ToList();

            if (logikalExportList.Count != 0)
            {
                referenceElement = logikalExportList.Select(exportedElement => exportedElement.FenestrationElement).First();
                uniqueElement = logikalExportList.Count == 1;
                return;
            }

            referenceElement = elevationXmlElements.Select(exportedElement => exportedElement.FenestrationElement).First();
            uniqueElement = false;
        }

        private static void FillElevationHeader(
            XElement elevationXml,
            FenestrationElement<T> referenceElement,
            bool uniqueElement)
        {
            // BIM_UID names a concrete element only when the template is unique, otherwise -1 is
            // written; Name prefers the family name and falls back to the type name when FamilyId
            // is invalid.
            elevationXml.SetAttributeValue("BIM_UID", uniqueElement ? referenceElement.ElementId.Id : -1);
            elevationXml.SetAttributeValue("Name", referenceElement.FamilyId.IsValid() ?
                referenceElement.FamilyId.Name :
                referenceElement.TypeId.Name);
            // Category is the unsigned numeric value of the classification, and UniqueID is
            // derived from the type's UniqueId by the name-based factory in the ISO OID namespace
            // instead of being generated at random.
            elevationXml.SetAttributeValue("Category", ((uint)referenceElement.Classification).ToString());
            elevationXml.SetAttributeValue("UniqueID",
                NameBasedGuidFactory.Create(NameBasedGuidFactory.IsoOidNamespace, referenceElement.TypeId.UniqueId).ToString("D"));
            // Level is left empty, and TimeStamp is the export moment converted to UTC.
            elevationXml.SetAttributeValue("Level", string.Empty);
            elevationXml.SetAttributeValue("TimeStamp", DateTime.Now.ToUniversalTime());
        }

        private static void FillElevationType(
            XElement elevationTypeXml,
            FenestrationElement<T> referenceElement,
            IReadOnlyList<ElevationXmlElement<T>> elevationXmlElements)
        {
            // The type-level flag is true only if every instance in the group is explicitly
            // exported, so a mixed group writes false here while each Instance keeps its own flag.
            bool instancesExplicitlyExported = elevationXmlElements.All(exportElement => exportElement.ExplicitExported);

            elevationTypeXml.SetAttributeValue("ExplicitExported", instancesExplicitlyExported);
            // Name fields fall back when ids are invalid: the family name falls back to the type
            // name, and the family symbol name falls back to the element's own name.
            elevationTypeXml.Add(
                new XElement("FamilyName", referenceElement.FamilyId.IsValid() ?
                    referenceElement.FamilyId.Name :
                    referenceElement.TypeId.Name),
                new XElement("FamilyType", referenceElement.FamilySymbolId.IsValid() ?
                    referenceElement.FamilySymbolId.Name :
                    referenceElement.ElementId.Name),
                new XElement("Id", referenceElement.TypeId.Id.ToString()),
                new XElement("UUID", referenceElement.TypeId.UniqueId),
                new XElement("TypeMark", referenceElement.ElementTypeMark));

            // When the reference element's origin is not of the cast origin type, empty text is
            // written, so ElevationGuid and ElevationVersionGuid are present either way; otherwise
            // the Guids use the braced "B" format.
            var logiKalElementOrigin = referenceElement.ElementOrigin as LogiKalElementOrigin;
            elevationTypeXml.Add(new XElement("ElevationGuid", logiKalElementOrigin?.Guid.ToString("B") ?? string.Empty));
            elevationTypeXml.Add(new XElement("ElevationVersionGuid", logiKalElementOrigin?.VersionGuid.ToString("B") ?? string.Empty));

            var instances = new XElement("Instances");
            foreach (ElevationXmlElement<T> exportedElement in elevationXmlElements)
            {
                var instanceElement = CreateInstanceXml(exportedElement.FenestrationElement);
                instanceElement.SetAttributeValue("ExplicitExported", exportedElement.ExplicitExported);
                instances.Add(instanceElement);
            }
            elevationTypeXml.Add(instances);
        }

        /// <summary>
        /// The ExplicitExported attribute is added by the caller, and ElevationInstanceGuid stays
        /// empty unless the element's origin is of the cast origin type.
        /// </summary>
        private static XElement CreateInstanceXml(FenestrationElement<T> fenestrationElement)
        {
            var instanceElement = new XElement("Instance");
            instanceElement.Add(new XElement("Id", fenestrationElement.ElementId.Id.ToString()));
            instanceElement.Add(new XElement("UUID", fenestrationElement.ElementId.UniqueId));
            instanceElement.Add(new XElement("Mark", fenestrationElement.ElementMark));
            instanceElement.Add(new XElement("LevelId", fenestrationElement.LevelId.Id.ToString()));
            instanceElement.Add(new XElement("LevelUUID", fenestrationElement.LevelId.UniqueId));

            var logiKalElementOrigin = fenestrationElement.ElementOrigin as LogiKalElementOrigin;
            instanceElement.Add(new XElement("ElevationInstanceGuid", logiKalElementOrigin?.InstanceGuid.ToString("B") ?? string.Empty));

            return instanceElement;
        }

        /// <summary>
        /// Nodes are written before Edges, and each Edge lists its points as Node references
        /// carrying the lookup's Guid; each reference resolves because every point of the same
        /// Lines was entered into the lookup.
        /// </summary>
        private static XElement CreateGridXml(ElevationShape elevationGrid)
        {
            var lookup = CreateLookup(elevationGrid.Lines);

            var gridElement = new XElement("Grid");

            var nodesElement = new XElement("Nodes");
            foreach (var entry in lookup)
            {
                var nodeElement = new XElement("Node");
                nodeElement.Add(new XmlAttribute("Id", entry.Value.ToString("B")));
                // Coordinates are rounded to five decimals in invariant culture, for example an X
                // of 1.234567 is written as "1.23457".
                nodeElement.Add(new XmlAttribute("X", Math.Round(entry.Key.X, 5).ToString(CultureInfo.InvariantCulture)));
                nodeElement.Add(new XmlAttribute("Y", Math.Round(entry.Key.Y, 5).ToString(CultureInfo.InvariantCulture)));
                nodeElement.Add(new XmlAttribute("Z", Math.Round(entry.Key.Z, 5).ToString(CultureInfo.InvariantCulture)));
                nodesElement.Add(nodeElement);
            }
            gridElement.Add(nodesElement);

            var edgesElement = new XElement("Edges");
            foreach (IReadOnlyList<Vector3> edge in elevationGrid.Lines)
            {
                var edgeElement = new XElement("Edge");
                // Edge Ids are new random Guids, unrelated to the node Ids.
                edgeElement.Add(new XmlAttribute("Id", Guid.NewGuid().ToString("B")));
                foreach (var vector3 in edge)
                {
                    edgeElement.Add(new XElement("Node", new XmlAttribute("Id", lookup[vector3].ToString("B"))));
                }
                edgesElement.Add(edgeElement);
            }
            gridElement.Add(edgesElement);

            return gridElement;
        }

        /// <summary>
        /// Assigns one random Guid per distinct point; the comparer is built with 0.00001f, so
        /// points it treats as equal share one node, and edges meeting there are joined in the
        /// output.
        /// </summary>
        private static Dictionary<Vector3, Guid> CreateLookup(IReadOnlyList<IReadOnlyList<Vector3>> lines)
        {
            var nodeLookup = new Dictionary<Vector3, Guid>(new VectorEqualityComparer(0.00001f));

            foreach (IReadOnlyList<Vector3> line in lines)
            {
                foreach (Vector3 vector3 in line)
                {
                    if (!nodeLookup.ContainsKey(vector3))
                        nodeLookup.Add(vector3, Guid.NewGuid());
                }
            }

            return nodeLookup;
        }

        /// <summary>
        /// UTF-8 output with two-space indentation and no XML declaration.
        /// </summary>
        private static XmlWriterSettings CreateWriterSettings()
        {
            return new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                IndentChars = "  ",
                OmitXmlDeclaration = true
            };
        }
    }
}
