/*
 * Builds one ElevationModel from an XML export of an elevation, reading name, supplier, series,
 * wall section, default colours, size, heat transfer and surface values directly into the model.
 * The Grid part is parsed into sections, nodes, edges and insertions in that order, because each
 * later table looks up ids in the earlier ones. Each edge can add a base profile article to the
 * elevation, and each insertion becomes an Insertion carrying its filling and its sash profile
 * articles. The helpers are static, and the only instance state is the project handed to the
 * created model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Xml;
using Color = System.Drawing.Color;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA
{
    /// <summary>
    /// An importer for the ELLELIA XML export of a Logikal elevation.
    /// </summary>
    public sealed class ElleliaElevationRegistryImporter : XmlImporter<ElevationModel>
    {
        /// <summary>
        /// Project given to the ElevationModel constructor; it is set once in the constructor and
        /// cannot be null after construction.
        /// </summary>
        private readonly Project _project;

        /// <summary>
        ///  Create a new <see cref="ElleliaElevationRegistryImporter"/> instance.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="project"/> is <see langword="null"/>.</exception>
        public ElleliaElevationRegistryImporter(Project project)
        {
            // Rejecting null here means Import never has to check the project itself.
            _project = project ?? throw new ArgumentNullException(nameof(project));
        }

        /// <inheritdoc />
        protected override ElevationModel? Import(XmlElement rootElement, string? workingDirectory)
        {
            // The root element must be ELLELIAExport, otherwise import stops with an exception.
            rootElement.HasNameOrThrow("ELLELIAExport");

            // Everything below is read from this single Elevation element; other children of the
            // root are not read.
            var elevationElement = rootElement.GetElementOrThrow("Elevation");

            var categoryString = elevationElement.GetAttributeOrThrow("Category").Value;
            // int.Parse uses the current culture, and the enum cast does not validate, so a number
            // that matches no ElementClassification member is still accepted.
            var category = (ElementClassification)int.Parse(categoryString);
            var name = elevationElement.GetAttributeOrThrow("Name").Value;

            // Link, shape and work plane are fixed values here and are not read from the XML.
            var elevation = new ElevationModel(_project, RevitLink.Empty, ElevationShape.Rectangular,
                 ElevationWorkPlane.TwoDimensional, category)
            {
                Name = name,
                // Logikal does not export origin => keep the entire elevation XML in element origin for backupping.
                ElementOrigin = new SimpleAsBimElementOrigin(elevationElement.OuterXml)
            };

            var supplier = elevationElement.GetElementOrThrow("Supplier").InnerText;
            var series = elevationElement.GetElementOrThrow("Series").InnerText;

            var seriesAlias = elevationElement.GetElementOrThrow("SeriesAlias");
            var suite = elevationElement.GetElementOrThrow("Suite");

            // The series id is the first three characters of the Series text, so "12345" gives
            // "123"; Substring throws ArgumentOutOfRangeException when the text is shorter than
            // three characters. Every ProfileArticle created below uses this id.
            var seriesId = series.Substring(0, 3);

            elevation.Supplier = supplier;
            elevation.System = seriesAlias.InnerText;
            elevation.Suite = suite.GetElementOrThrow("Name").InnerText;

            // Fillings is optional: the indexer yields null when the element is missing, giving an
            // empty table, and then every insertion falls back to Filling.Empty in ParseInsertion.
            var fillings = elevationElement["Fillings"] is { } fillingElement ? ParseFillings(fillingElement) : new Dictionary<int, Filling>();
            
            // Fills the WallSection object the model already owns, in place, rather than replacing
            // it.
            ImportWallSection(elevationElement.GetElementOrThrow("Wallsection"), elevation.Wallsection);

            var colorDefaultsElement = elevationElement.GetElementOrThrow("ColorDefaults");
            // The base group colours edge base profiles, and the insertion group is the fallback
            // for sash profiles on insertions.
            var baseColorGroup = ImportElementColorGroup(colorDefaultsElement.GetElementOrThrow("BaseColor"));
            var insertionColorGroup = ImportElementColorGroup(colorDefaultsElement.GetElementOrThrow("InsertionColor"));

            elevation.Comment = elevationElement.GetElementOrThrow("Comment").InnerText;
            elevation.BriefDescription = elevationElement.GetElementOrThrow("Description").InnerText;

            var elevationSizeElement = elevationElement.GetElementOrThrow("ElevationSize");
            // Invariant culture makes "1250.5" parse with a dot as the decimal separator whatever
            // the machine locale is.
            var width = double.Parse(elevationSizeElement.GetElementOrThrow("Width").InnerText, CultureInfo.InvariantCulture);
            elevation.Width = width;
            var height = double.Parse(elevationSizeElement.GetElementOrThrow("Height").InnerText, CultureInfo.InvariantCulture);
            elevation.Height = height;

            // Bounds run from (0,0) to (width,height), so width 1200 and height 2400 give
            // Location(1200, 2400); the same instance fills all three slots of ElevationBounds.
            var subBounds = new ElevationSubBounds(width, height,
                    Location.Zero, new Location(width, height));
            elevation.ElevationSize = new ElevationBounds(subBounds, subBounds, subBounds);

            // Sections and nodes are discarded here; they are only needed inside ParseGrid to
            // resolve the ids referenced by edges.
            ParseGrid(elevationElement.GetElementOrThrow("Grid"), fillings, out _, out _, 
                out var edges, 
                out var insertions);

            foreach (var edge in edges.Values)
            {
                // An edge adds an article only when its section has a BaseProfile parameter longer
                // than four characters; the quantity is 1 per edge, so two edges sharing a section
                // add two articles.
                if (TryGetArticleKey(edge.Section, SimpleAsBimDatabaseParameterValue.BaseProfile, out var articleKey))
                {
                    var profileArticle = new ProfileArticle(seriesId, supplier, articleKey, string.Empty, 1, LogiKalProfileArticleType.BaseProfile, baseColorGroup);
                    elevation.ProfileArticles.Add(profileArticle);
                }
            }

            foreach (var insertion in insertions.Values)
            {
                // An Insertion is added for each parsed insertion, even when none of its edges
                // yields a profile article.
                var i = new Insertion();
                i.Fillings.Add(insertion.Filling);

                foreach (var edge in insertion.Edges)
                {
                    // True when the insertion sits on Side1 and the edge is not mirrored, or sits
                    // on the other side and the edge is mirrored. For example, Side1 with Mirrored
                    // false gives true ^ false = true and the left sash profile, while Mirrored
                    // true gives false and the right one. An insertion matching neither side
                    // counts as side 2.
                    var realSide = edge.InsertionSide1.Equals(insertion.Id) ^ edge.SectionMirrored;
                    var sectionParameterValue = realSide ? SimpleAsBimDatabaseParameterValue.SashProfileLeft : SimpleAsBimDatabaseParameterValue.SashProfileRight;
                    if (TryGetArticleKey(edge.Section, sectionParameterValue, out var articleKey))
                    {
                        // The insertion's ColorOverride group is resolved against the
                        // InsertionColor default group through GetColorGroupFallback; the result
                        // is the same for every edge of this insertion.
                        var colorGroupFallback = insertion.ElementColorGroup.GetColorGroupFallback(insertionColorGroup);
                        var profileArticle = new ProfileArticle(seriesId, supplier, articleKey, string.Empty, 1, LogiKalProfileArticleType.InsertionProfileNew, colorGroupFallback);
                        i.ProfileArticles.Add(profileArticle);
                    }
                }

                elevation.Insertions.Add(i);
            }

            var heatTransferElement = elevationElement.GetElementOrThrow("HeatTransferValues");

            // bool.Parse accepts "true" or "True" but throws on "1"; when the flag is false, the U
            // and Psi values on the model are left untouched.
            if (bool.Parse(heatTransferElement.GetAttributeOrThrow("HeatTransferCalculationEnabled").Value))
            {
                elevation.UValue = double.Parse(heatTransferElement.GetElementOrThrow("UValue").InnerText, CultureInfo.InvariantCulture);
                elevation.UfValue = double.Parse(heatTransferElement.GetElementOrThrow("ValueProfile").InnerText, CultureInfo.InvariantCulture);
                elevation.UgValue = double.Parse(heatTransferElement.GetElementOrThrow("ValueGlass").InnerText, CultureInfo.InvariantCulture);
                elevation.PsiGlassValue = double.Parse(heatTransferElement.GetElementOrThrow("PsiGlass").InnerText, CultureInfo.InvariantCulture);
                elevation.UpValue = double.Parse(heatTransferElement.GetElementOrThrow("ValuePanel").InnerText, CultureInfo.InvariantCulture);
                elevation.PsiPanelValue = double.Parse(heatTransferElement.GetElementOrThrow("PsiPanel").InnerText, CultureInfo.InvariantCulture);                
            }

            var surfacesElement = elevationElement.GetElementOrThrow("Surfaces");
            elevation.SurfaceTotal = double.Parse(surfacesElement.GetElementOrThrow("SurfaceTotal").InnerText, CultureInfo.InvariantCulture);
            elevation.SurfaceProfile = double.Parse(surfacesElement.GetElementOrThrow("SurfaceProfile").InnerText, CultureInfo.InvariantCulture);
            elevation.SurfaceGlass = double.Parse(surfacesElement.GetElementOrThrow("SurfaceGlass").InnerText, CultureInfo.InvariantCulture);
            elevation.SurfacePanel = double.Parse(surfacesElement.GetElementOrThrow("SurfacePanel").InnerText, CultureInfo.InvariantCulture);

            // Set whether or not heat transfer calculation was enabled in the export.
            elevation.UValuesApproximated = true;

            return elevation;
        }

        /// <summary>
        /// Looks up one parameter of the section and drops its first four characters to form the
        /// key, so "ABCD1234" gives "1234". Requiring a length above four guarantees a non-empty
        /// key; a value of exactly four characters returns false.
        /// </summary>
        private static bool TryGetArticleKey(SimpleAsBimSection section, SimpleAsBimDatabaseParameterValue sectionParameterValue, out string articleKey)
        {
            // Satisfies the out assignment; callers read the key only when true is returned.
            articleKey = null!;

            if (section.Parameters.TryGetValue(sectionParameterValue, out var bareProfilePath) && bareProfilePath.ParameterValue.Length > 4)
            {
                articleKey = bareProfilePath.ParameterValue.Substring(4, bareProfilePath.ParameterValue.Length - 4);
                return true;
            }

            return false;
        }

        private static Dictionary<int, Filling> ParseFillings(XmlElement fillingsElement)
        {
            var fillings = new Dictionary<int, Filling>();

            // The typed foreach casts each child node to XmlElement, so every child of Fillings
            // must be an element; any other node kind throws InvalidCastException.
            foreach (XmlElement fillingElement in fillingsElement.ChildNodes)
            {
                var panes = new List<int>();
                var spaces = new List<int>();

                foreach (XmlElement fillingChildNode in fillingElement.ChildNodes)
                {
                    // Children other than Pane and Space are ignored, and the numbers are kept in
                    // document order.
                    switch (fillingChildNode.Name)
                    {
                        case "Pane":
                            panes.Add(int.Parse(fillingChildNode.InnerText));
                            break;
                        case "Space":
                            spaces.Add(int.Parse(fillingChildNode.InnerText));
                            break;
                    }
                }

                // Dictionary.Add throws ArgumentException when two fillings share an Id.
                var id = int.Parse(fillingElement.GetAttributeOrThrow("Id").Value);
                var filling = new Filling((FillingType)int.Parse(fillingElement.GetAttributeOrThrow("Type").Value), panes, spaces, string.Empty);
                fillings.Add(id, filling);
            }

            return fillings;
        }

        /// <summary>
        /// Builds the four grid tables in dependency order: edges need finished sections and nodes,
        /// and insertions need finished edges and the fillings.
        /// </summary>
        private static void ParseGrid(XmlElement gridElement, 
            IReadOnlyDictionary<int, Filling> fillings,
            out Dictionary<int, SimpleAsBimSection> sections, 
            out Dictionary<Guid, SimpleAsBimNode> nodes,
            out Dictionary<Guid, SimpleAsBimEdge> edges, 
            out Dictionary<Guid, SimpleAsBimInsertion> insertions)
        {
            // ToDictionary runs the lazy query right away, so the later lookups see the complete
            // table; a duplicate Id throws ArgumentException.
            sections = ParseSections(gridElement.GetElementOrThrow("Sections")).ToDictionary(section => section.Id, section => section);                     
            nodes = ParseNodes(gridElement.GetElementOrThrow("Nodes")).ToDictionary(node => node.Id, node => node);
            // Sections and nodes must already be fully built here, because ParseEdge indexes them
            // directly.
            edges = ParseEdges(gridElement.GetElementOrThrow("Edges"), sections, nodes).ToDictionary(edge => edge.Id, edge => edge);
            insertions = ParseInsertions(gridElement.GetElementOrThrow("Insertions"), fillings, edges).ToDictionary(insertion => insertion.Id, insertion => insertion);
        }

        private static IEnumerable<SimpleAsBimInsertion> ParseInsertions(
            XmlElement insertionsElement,
            IReadOnlyDictionary<int, Filling> fillings,
            IReadOnlyDictionary<Guid, SimpleAsBimEdge> edges)
        {
            // Lazy query over element children named Insertion only; it is run by ToDictionary in
            // ParseGrid, after the edge table already exists.
            return from element in insertionsElement.ChildNodes.OfType<XmlElement>() where element.Name == "Insertion" select ParseInsertion(element, fillings, edges);
        }

        private static SimpleAsBimInsertion ParseInsertion(XmlElement insertionElement, 
            IReadOnlyDictionary<int, Filling> fillings, 
            IReadOnlyDictionary<Guid, SimpleAsBimEdge> edges)
        {
            var id = Guid.Parse(insertionElement.GetAttributeOrThrow("Id").Value);
            var fillingId = int.Parse(insertionElement.GetAttributeOrThrow("FillingId").Value);

            // Edge references keep document order; an Id missing from the edge table throws
            // KeyNotFoundException.
            var edgesList = (from element in insertionElement.ChildNodes.OfType<XmlElement>()
                where element.Name == "Edge"
                select edges[Guid.Parse(element.GetAttributeOrThrow("Id").Value)]).ToList();

            // ColorOverride is read for each insertion and later resolved against the insertion
            // defaults in Import.
            var colorElement = insertionElement.GetElementOrThrow("ColorOverride");
            var elementColorGroup = ImportElementColorGroup(colorElement);

            // An unknown FillingId does not fail the import, unlike an unknown edge or section id;
            // it falls back to Filling.Empty.
            if (!fillings.TryGetValue(fillingId, out var filling))
            {
                filling = Filling.Empty;
            }

            return new SimpleAsBimInsertion(id, edgesList, elementColorGroup, filling);
        }

        private static IEnumerable<SimpleAsBimEdge> ParseEdges(XmlElement edgesElement,
            IReadOnlyDictionary<int, SimpleAsBimSection> sections, IReadOnlyDictionary<Guid, SimpleAsBimNode> nodes)
        {
            return from element in edgesElement.ChildNodes.OfType<XmlElement>() where element.Name == "Edge" select ParseEdge(element, sections, nodes);
        }

        private static SimpleAsBimEdge ParseEdge(XmlElement edgeElement, 
            IReadOnlyDictionary<int, SimpleAsBimSection> sections, IReadOnlyDictionary<Guid, SimpleAsBimNode> nodes)
        {
            var id = Guid.Parse(edgeElement.GetAttributeOrThrow("Id").Value);
            // A missing Side attribute becomes Guid.Empty, which never equals an insertion id
            // parsed from the XML unless that id is itself all zeros, so the side test in Import
            // falls to side 2.
            var insertionSide1 = edgeElement.HasAttribute("Side1") ? Guid.Parse(edgeElement.GetAttributeOrThrow("Side1").Value) : Guid.Empty;
            var insertionSide2 = edgeElement.HasAttribute("Side2") ? Guid.Parse(edgeElement.GetAttributeOrThrow("Side2").Value) : Guid.Empty;
            var sectionId = int.Parse(edgeElement.GetAttributeOrThrow("Section").Value);
            // Mirrored is required and is parsed with bool.Parse, so only true or false in any
            // letter case is accepted.
            var sectionMirrored = bool.Parse(edgeElement.GetAttributeOrThrow("Mirrored").Value);

            var nodesList = (from element in edgeElement.ChildNodes.OfType<XmlElement>()
                where element.Name == "Node"
                select nodes[Guid.Parse(element.GetAttributeOrThrow("Id").Value)]).ToList();

            // Indexing the sections table throws KeyNotFoundException when the Section number is
            // not defined under Sections.
            return new SimpleAsBimEdge(id, nodesList, insertionSide1, insertionSide2, sectionMirrored, sections[sectionId]);
        }

        private static IEnumerable<SimpleAsBimNode> ParseNodes(XmlElement nodesElement)
        {
            // Lazy: nodes are parsed only when ParseGrid enumerates this query.
            return nodesElement.ChildNodes.OfType<XmlElement>().Where(element => element.Name == "Node").Select(ParseNode);
        }

        private static SimpleAsBimNode ParseNode(XmlElement nodeElement)
        {
            var nodeId = Guid.Parse(nodeElement.GetAttributeOrThrow("Id").Value);
            // Row and column are taken as given; no range check is made against the grid size.
            var row = int.Parse(nodeElement.GetAttributeOrThrow("Row").Value);
            var column = int.Parse(nodeElement.GetAttributeOrThrow("Column").Value);

            return new SimpleAsBimNode(nodeId, row, column);
        }

        private static IEnumerable<SimpleAsBimSection> ParseSections(XmlElement sectionsElement)
        {
            // Lazy, like the node query; only element children named Section are parsed.
            return sectionsElement.ChildNodes.OfType<XmlElement>().Where(element => element.Name == "Section").Select(ParseSection);
        }

        private static SimpleAsBimSection ParseSection(XmlElement sectionElement)
        {
            var id = int.Parse(sectionElement.GetAttributeOrThrow("Id").Value);
            // Parameters keep document order; the section receives them as a list.
            var parameters = (from childNode in sectionElement.ChildNodes.OfType<XmlElement>() 
                where childNode.Name == "Parameter" select ParseSectionParameter(childNode)).ToList();

            return new SimpleAsBimSection(id, parameters);
        }

        private static SimpleAsBimDatabaseParameter ParseSectionParameter(XmlElement childNode)
        {
            var key = int.Parse(childNode.GetAttributeOrThrow("Key").Value);
            var value = childNode.GetAttributeOrThrow("Value").Value;
            var name = childNode.GetAttributeOrThrow("Name").Value;

            // The Key number is cast to the parameter enum without validation, so unknown keys are
            // kept and simply never match a lookup.
            return new SimpleAsBimDatabaseParameter((SimpleAsBimDatabaseParameterValue)key, value, name);
        }

        private static void ImportWallSection(XmlElement wallSectionElement, WallSection wallSection)
        {
            // Checks the element name again, so a wrong element passed in is caught here as well
            // as by the caller's lookup.
            wallSectionElement.HasNameOrThrow("Wallsection");

            wallSection.TotalThickness = double.Parse(wallSectionElement.GetElementOrThrow("TotalThickness").InnerText, CultureInfo.InvariantCulture);
            wallSection.ThicknessInnerWall = double.Parse(wallSectionElement.GetElementOrThrow("ThicknessInnerWall").InnerText, CultureInfo.InvariantCulture);
            wallSection.ThicknessOuterWall = double.Parse(wallSectionElement.GetElementOrThrow("ThicknessOuterWall").InnerText, CultureInfo.InvariantCulture);

            var rebateDistanceElement = wallSectionElement.GetElementOrThrow("RebateDistance");
            // Any Side value other than Inside or Outside leaves RebateConnection at whatever
            // value the model already held.
            switch (rebateDistanceElement.GetAttributeOrThrow("Side").Value)
            {
                case "Inside":
                    wallSection.RebateConnection = RebateConnection.Inside;
                    break;
                case "Outside":
                    wallSection.RebateConnection = RebateConnection.Outside;
                    break;
            }

            wallSection.RebateDistance = double.Parse(rebateDistanceElement.InnerText, CultureInfo.InvariantCulture);

            var bottomConnectionElement = wallSectionElement.GetElementOrThrow("ConnectionBottomHeightToFFL");
            // As with the rebate side, an unrecognised Connection value leaves BottomConnection
            // unchanged.
            switch (bottomConnectionElement.GetAttributeOrThrow("Connection").Value)
            {
                case "Wall":
                    wallSection.BottomConnection = BottomConnection.Wall;
                    break;
                case "Floor":
                    wallSection.BottomConnection = BottomConnection.Floor;
                    break;
            }
            wallSection.BottomConnectionDistance = double.Parse(bottomConnectionElement.InnerText, CultureInfo.InvariantCulture);

            var topConnectionElement = wallSectionElement.GetElementOrThrow("ConnectionTop");
            // Only Wall and Ceiling are mapped; other values leave TopConnection unchanged.
            switch (topConnectionElement.GetAttributeOrThrow("Connection").Value)
            {
                case "Wall":
                    wallSection.TopConnection = TopConnection.Wall;
                    break;
                case "Ceiling":
                    wallSection.TopConnection = TopConnection.Ceiling;
                    break;
            }
            // The top distance is reset to zero on each import rather than read from the XML.
            wallSection.TopConnectionDistance = 0;

            wallSection.DistanceInsideLeft = double.Parse(wallSectionElement.GetElementOrThrow("DistanceInsideLeft").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceInsideRight = double.Parse(wallSectionElement.GetElementOrThrow("DistanceInsideRight").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceInsideTop = double.Parse(wallSectionElement.GetElementOrThrow("DistanceInsideTop").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceInsideBottom = double.Parse(wallSectionElement.GetElementOrThrow("DistanceInsideBottom").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceOutsideLeft = double.Parse(wallSectionElement.GetElementOrThrow("DistanceOutsideLeft").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceOutsideRight = double.Parse(wallSectionElement.GetElementOrThrow("DistanceOutsideRight").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceOutsideTop = double.Parse(wallSectionElement.GetElementOrThrow("DistanceOutsideTop").InnerText, CultureInfo.InvariantCulture);
            wallSection.DistanceOutsideBottom = double.Parse(wallSectionElement.GetElementOrThrow("DistanceOutsideBottom").InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each child must carry an Orientation attribute. A later child with the same orientation
        /// overwrites an earlier one, other orientations are skipped, and a missing side becomes
        /// ElementColor.Empty.
        /// </summary>
        private static ElementColorGroup ImportElementColorGroup(XmlElement colorElement)
        {
            ElementColor? interiorColor = null;
            ElementColor? exteriorColor = null;

            foreach (var colorOrientationElement in colorElement.ChildNodes.OfType<XmlElement>())
            {
                switch (colorOrientationElement.GetAttributeOrThrow("Orientation").Value)
                {
                    case "Inside":
                         interiorColor = ImportElementColor(colorOrientationElement);
                        break;

                    case "Outside":
                        exteriorColor = ImportElementColor(colorOrientationElement);
                        break;
                }
            }

            return new ElementColorGroup(interiorColor ?? ElementColor.Empty,
                exteriorColor ?? ElementColor.Empty);
        }

        private static ElementColor ImportElementColor(XmlElement colorDefinitionElement)
        {
            var colorValue = ImportElementColorValue(colorDefinitionElement.GetElementOrThrow("ColorValue"));

            // The ColorType number is cast without validation, and ConvertColorType maps any
            // unknown value to Ral.
            var colorType = ConvertColorType((SimpleAsBimModelColorType)int.Parse(colorDefinitionElement.GetAttributeOrThrow("ColorType").Value));

            // The description is taken as raw inner text, so an empty element yields an empty
            // string.
            var colorDescription = colorDefinitionElement.GetElementOrThrow("ColorDescription").InnerText;
            return new ElementColor(colorValue, colorType, colorDescription);
        }

        private static Color ImportElementColorValue(XmlElement colorValueElement)
        {
            var r = byte.Parse(colorValueElement.GetAttributeOrThrow("R").Value);
            var g = byte.Parse(colorValueElement.GetAttributeOrThrow("G").Value);
            var b = byte.Parse(colorValueElement.GetAttributeOrThrow("B").Value);

            // FromArgb with three arguments gives full opacity (alpha 255); byte.Parse rejects
            // components above 255.
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Foil maps to Lamination, and RalColor and every other value map to Ral.
        /// </summary>
        private static LogiKalColorType ConvertColorType(SimpleAsBimModelColorType colorType) => colorType switch
        {
            SimpleAsBimModelColorType.RalColor => LogiKalColorType.Ral,
            SimpleAsBimModelColorType.Foil => LogiKalColorType.Lamination,
            _ => LogiKalColorType.Ral,
        };

    }
}
