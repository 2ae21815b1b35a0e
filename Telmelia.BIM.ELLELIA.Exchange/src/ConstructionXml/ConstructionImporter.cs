/*
 * Rebuilds a Construction from an elevation XML element and reports how completely the import
 * went: Changed, Partially, Unchanged or Failed. Import runs everything inside one scoped
 * transaction. It first resolves a system container from the configured databases, or from the
 * caller's callback when no match exists. It then parses the grid's nodes, edges and insertions
 * into templates and turns them into edges, insertion surfaces and field sizes on the
 * construction. Finally it applies default colors and runs preselection, which may adjust
 * fillings, before it commits. Whether the source database matched exactly decides how sections,
 * fillings and colors are matched: by stored ids when it did, otherwise by parameter values,
 * construction strings or color values and names.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.Templates;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Xml;
using System.Drawing;
using System.Globalization;
using System.Numerics;
using System.Xml.Linq;
// The element, attribute and orientation names the importer reads stand in the XML key constants.
using Elevation = Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.ConstructionXmlKeys;
using WallOrientation = Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.ConstructionXmlKeys;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
/// Holds the target construction, the databases to search and the licence flag for one importer;
/// Import may be called repeatedly, and each call clears the construction first.
/// </summary>
public sealed class ConstructionImporter
{
    /// <summary>
    /// Target of the import; every call to Import clears it and rebuilds it within a transaction of
    /// its own handler.
    /// </summary>
    private readonly Construction _construction;
    /// <summary>
    /// Databases searched for the suite named in the XML; the first container holding a matching
    /// suite wins.
    /// </summary>
    private readonly DataAccessorContainerGroup _dataAccessorContainerGroup;
    /// <summary>
    /// When false, suites flagged only as Demo (Demo set, Default not set) are skipped during the
    /// suite search.
    /// </summary>
    private readonly bool _licensed;

    /// <summary>
    /// Both reference arguments are mandatory and throw ArgumentNullException when null; the flag
    /// is stored as given.
    /// </summary>
    public ConstructionImporter(Construction construction, DataAccessorContainerGroup dataAccessorContainerGroup, bool licensed)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _dataAccessorContainerGroup = dataAccessorContainerGroup ?? throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
        _licensed = licensed;
    }

    /// <summary>
    /// Returns Failed when the root is not an Elevation element or when preselection still reports
    /// a detached filling after the retry. Returns Unchanged when no system is found and the
    /// callback declines. Otherwise it returns Changed, or Partially when anything had to be
    /// approximated or dropped. Missing required XML content makes the parse helpers fail with an
    /// exception rather than a result.
    /// </summary>
    public ConstructionImporterResult Import(XElement elevationElement, SelectSystemCallback selectSystemCallback)
    {
        if (elevationElement == null)
            throw new ArgumentNullException(nameof(elevationElement));

        if (selectSystemCallback == null)
            throw new ArgumentNullException(nameof(selectSystemCallback));

        // Every change below belongs to this transaction: each early return discards it, and only
        // the Succeeded path commits it; the using declaration disposes it when the method leaves.
        using var scopedTransaction = _construction.TransactionHandler.CreateScoped("Partially import of ConstructionXml");

        // nameof on the alias yields the alias name, so the root's local name must equal
        // "Elevation", ignoring case.
        if (!elevationElement.Name.LocalName.Equals(nameof(Elevation), StringComparison.InvariantCultureIgnoreCase))
        {
            _construction.TransactionHandler.Discard();
            return ConstructionImporterResult.CreateDefaultMessage(ConstructionImportState.Failed);
        }

        // Clearing happens only after the root check passes, so a wrong root never wipes the
        // construction.
        _construction.Clear();

        var constructionImportState = ConstructionImportState.Changed;
        bool identicalDatabase;
        // identicalDatabase is true only when the suite was found with both its permanent and
        // random GUID and its parameter group by name; any weaker match switches all later lookups
        // to value-based matching.
        if (!TryGetSystemContainer(elevationElement, _licensed, _dataAccessorContainerGroup, out var systemContainer, out var updatedDatabase))
        {
            // The callback is the last resort; a system picked this way never counts as the
            // identical database, and the import is already marked Partially.
            if (!selectSystemCallback(_construction, out systemContainer))
            {
                _construction.TransactionHandler.Discard();
                return ConstructionImporterResult.CreateDefaultMessage(ConstructionImportState.Unchanged);
            }

            identicalDatabase = false;
            constructionImportState = ConstructionImportState.Partially;
        }
        else
        {
            // The out flag is set to true before the GUID-only search, so a true value here means
            // the suite was found by its permanent GUID alone.
            identicalDatabase = updatedDatabase == false;
        }

        // Fillings are chosen before the grid is built because the insertion loop and both
        // preselection passes look fillings up in this one assignment.
        var importFilling = ImportFilling(elevationElement, systemContainer.Suite.Item.FillingAssignments, identicalDatabase);

        var wallInformation = WallInformationXmlHandler.Import(elevationElement);
        var sillInformation = SillInformationXmlHandler.Import(elevationElement);
        var name = XmlUtils.GetAttributeOrThrow(elevationElement, nameof(Elevation.Name));
        var comment = XmlUtils.GetElementOrThrow(elevationElement, nameof(Elevation.Comment));
        var description = XmlUtils.GetElementOrThrow(elevationElement, nameof(Elevation.Description));
        var elevationInformation = new ElevationInformation(name.Value, comment.Value, description.Value);

        var gridElement = XmlUtils.GetElementOrThrow(elevationElement, nameof(Elevation.Grid));
        var importSections = ImportSections(gridElement);

        // Maps each section id in the XML to the suite's section instances that have the same key
        // parameters; ids without a match are absent, and their edges receive no payload.
        var sections = SearchExistingSections(importSections, systemContainer.Suite.Item);

        ParseAxisXml(XmlUtils.GetElementOrThrow(gridElement, "Axis"), out var rows, out var columns);
        var nodeTemplates = ParseNodesXml(XmlUtils.GetElementOrThrow(gridElement, "Nodes"));
        var edgeTemplates = ParseEdgesXml(XmlUtils.GetElementOrThrow(gridElement, "Edges"));
        var insertionTemplates = ParseInsertionsXml(XmlUtils.GetElementOrThrow(gridElement, "Insertions"), systemContainer.Suite.Item.Colors, identicalDatabase);
        // Turns absolute node coordinates into per-field widths and heights; the field counts
        // passed next are one less than the node lines per axis, matching the array lengths.
        NodesToDistances(nodeTemplates, rows, columns, out var distancesX, out var distancesY);
        _construction.NewConstruction(columns - 1, rows - 1, false);

        _construction.ElevationGridPayload = new ElevationGridPayload(systemContainer, importFilling, elevationInformation, sillInformation, wallInformation);

        // The index supplied by UpdateAllFields selects the matching entry of the distance array,
        // so a field count different from columns - 1 or rows - 1 would read out of range.
        _construction.Size[FieldDirection.Horizontal].UpdateAllFields((index, _) =>
        {
            return distancesX[index];
        });
        _construction.Size[FieldDirection.Vertical].UpdateAllFields((index, _) =>
        {
            return distancesY[index];
        });

        var colors = ParseDefaultColors(elevationElement, systemContainer.Suite.Item.Colors, identicalDatabase, out var colorSelectionLock);
        // Reset runs before the lock is applied and the colors are set, so defaults left over from
        // an earlier state are not kept.
        _construction.ColorSelection.Reset();
        _construction.ColorSelection.ColorSelectionLock = colorSelectionLock;
        foreach (var (key, value) in colors)
        {
            _construction.ColorSelection.TrySetColor(key, value, false);
        }

        // Keeps each built edge together with its template so the insertion loop can later attach
        // surfaces to the side the template names.
        var edgesById = new Dictionary<Guid, (Edge, EdgeTemplate)>();
        foreach (var edgeTemplate in edgeTemplates)
        {
            // Both node ids must exist in the parsed nodes; the dictionary indexer throws when an
            // edge refers to an unknown node.
            var startNodeTemplate = nodeTemplates[edgeTemplate.Value.StartNodeId];
            var endNodeTemplate = nodeTemplates[edgeTemplate.Value.EndNodeId];
            var edge = _construction.NewEdge(startNodeTemplate.Location, endNodeTemplate.Location);

            if (identicalDatabase)
            {
                // With the identical database the section id and mirroring must match exactly;
                // First throws when the suite has no such instance.
                var sectionInstance = systemContainer.Suite.Item.SectionInstances.First(item => item.Section.Id == edgeTemplate.Value.SectionId && item.IsInstanceMirrored == edgeTemplate.Value.InstanceMirrored);
                edge.SetPayload(new SectionGridPayload(sectionInstance));
            }
            else
            {

                if (sections.TryGetValue(edgeTemplate.Value.SectionId, out var instanceList))
                {
                    // A side without an insertion (Guid.Empty or an unknown id) counts as rail 0.
                    // For example, side ids of an insertion with Rail 2 and no insertion give
                    // rails (2, 0), and only an instance with Side1.Rail 2, Side2.Rail 0 and the
                    // same mirroring is taken.
                    var rail1 = insertionTemplates.TryGetValue(edgeTemplate.Value.InsertionSide1, out var insertionTemplate1) ? insertionTemplate1.Rail : 0;
                    var rail2 = insertionTemplates.TryGetValue(edgeTemplate.Value.InsertionSide2, out var insertionTemplate2) ? insertionTemplate2.Rail : 0;
                    var sectionInstance = instanceList.FirstOrDefault(item => item.Side1.Rail == rail1 && item.Side2.Rail == rail2 && item.IsInstanceMirrored == edgeTemplate.Value.InstanceMirrored);
                    if (sectionInstance != null)
                    {
                        edge.SetPayload(new SectionGridPayload(sectionInstance));
                    }
                }
            }

            // An edge left without a section payload stays in the grid but demotes the whole
            // import to Partially.
            if (edge.GetPayload() == null)
            {
                constructionImportState = ConstructionImportState.Partially;
            }

            edgesById.Add(edgeTemplate.Key, (edge, edgeTemplate.Value));
        }

        var surfacesById = new Dictionary<Guid, Surface>();
        foreach (var insertionTemplate in insertionTemplates)
        {
            // Falls back to the assignment's glass filling when the requested filling type is
            // missing; an assignment without glass aborts the import with an exception.
            if (!importFilling.TryGetFilling(insertionTemplate.Value.FillingType, out var filling))
            {
                if (!importFilling.TryGetFilling(FillingType.Glass, out filling))
                    throw new Exception("FillingAssignment contains no glass");
            }

            var edges = new HashSet<Edge>();

            foreach (var templateEdgeId in insertionTemplate.Value.EdgeIds)
            {
                // Every edge id listed by an insertion must have been parsed as an edge, or the
                // indexer throws.
                edges.Add(edgesById[templateEdgeId].Item1);
            }

            // The stored sash type is kept only when the suite lists it among the used sash types
            // of its database type; otherwise the suite's default for the chosen filling is used.
            var sashType = systemContainer.Suite.Item.UsedSashTypes.TryGetValue(insertionTemplate.Value.SashType.AsDataBaseType(), out var sashTypes) && sashTypes.Contains(insertionTemplate.Value.SashType)
                ? insertionTemplate.Value.SashType
                : systemContainer.Suite.Item.GetDefaultSashType(filling);

            var contour = new EdgeContour(edges);
            var surface = _construction.NewInsertion(contour, sashType, filling);

            // Walks all edges for each insertion, so an edge gets this surface on side 1, side 2
            // or both, depending on which insertion ids its template carries.
            foreach (var(edge, template) in edgesById.Values)
            {
                if (insertionTemplate.Key == template.InsertionSide1)
                {
                    edge.SetSurfaceSide1(surface);
                }
                if (insertionTemplate.Key == template.InsertionSide2)
                {
                    edge.SetSurfaceSide2(surface);
                }
            }

            // Only the color overrides are replaced; the with expression keeps the rest of the
            // payload that NewInsertion created.
            surface.UpdatePayload<InsertionGridPayload>(payload => payload with { ColorOverrides = insertionTemplate.Value.ColorOverrides });

            surfacesById.Add(insertionTemplate.Key, surface);
        }

        // The same validator is reused for the retry in the detached case, so both runs check
        // against the same system and filling assignment.
        var preselectionValidator = new PreselectionValidator(systemContainer, importFilling);
        var preselectionResult = ExecutePreselection(preselectionValidator, _construction);
        switch (preselectionResult)
        {
            // A filling that was not available has already been replaced by ExecutePreselection,
            // so the construction is usable but only Partially imported.
            case PreselectionResult.FillingNotAvailable:
                constructionImportState = ConstructionImportState.Partially;
                goto case PreselectionResult.Succeeded;
            // Every surface is reset to a glass filling and its default sash type; the glass comes
            // from the import's assignment, or else from the assignment preferred for glass among
            // all the suite's assignments.
            case PreselectionResult.FillingNotAvailableDetached:
                foreach (var (_, surface) in surfacesById)
                {
                    if (!importFilling.TryGetFilling(FillingType.Glass, out var filling))
                    {
                        var fillingPreferenceEstimator = new FillingPreferenceEstimator(systemContainer.Suite.Item.FillingAssignments);
                        if (!fillingPreferenceEstimator.GetPreferred(FillingType.Glass).TryGetFilling(FillingType.Glass, out filling))
                            throw new ArgumentException($"There need to be at least one filling.");
                    }
                    var sashType = systemContainer.Suite.Item.GetDefaultSashType(filling);
                    surface.UpdatePayload<InsertionGridPayload>(payload => payload with { Filling = filling, SashType = sashType });
                }
                constructionImportState = ConstructionImportState.Partially;
                // Preselection runs a second time on the reset surfaces; any result other than a
                // detached filling continues to the commit, even though the switch value itself
                // stays the first result.
                if (ExecutePreselection(preselectionValidator, _construction) != PreselectionResult.FillingNotAvailableDetached)
                    goto case PreselectionResult.Succeeded;
                _construction.TransactionHandler.Discard();
                return ConstructionImporterResult.CreateDefaultMessage(ConstructionImportState.Failed);
            // Any result not handled above ends the import with an exception.
            default:
                throw new ArgumentOutOfRangeException(nameof(preselectionResult), preselectionResult, null);
            case PreselectionResult.Succeeded:

                // Constraints are validated and all change notifications are raised before Commit,
                // so listeners see the finished grid in one transaction.
                _construction.Size.ValidateConstraints();
                foreach (var readableGridElement in _construction.RootGrid.Elements)
                    _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.FieldsChanged, readableGridElement));
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.SizeChanged, _construction.RootGrid));
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ElementsChanged, _construction.RootGrid));
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.RootGridChanged, _construction.RootGrid));
                _construction.TransactionHandler.Commit();
                return ConstructionImporterResult.CreateDefaultMessage(constructionImportState);
        }
    }

    /// <summary>
    /// Rows and Columns count node lines per axis, not fields; a grid of three columns of nodes
    /// yields two horizontal fields.
    /// </summary>
    private static void ParseAxisXml(XElement axisXml, out int rows, out int columns)
    {
        var rowsAtt = XmlUtils.GetAttributeOrThrow(axisXml, "Rows");
        rows = int.Parse(rowsAtt.Value, CultureInfo.InvariantCulture);

        var columnsAtt = XmlUtils.GetAttributeOrThrow(axisXml, "Columns");
        columns = int.Parse(columnsAtt.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Node ids must be unique, because Dictionary.Add throws on a duplicate; Column and Row become
    /// the grid location, while X and Y are kept as absolute coordinates.
    /// </summary>
    private static Dictionary<Guid, NodeTemplate> ParseNodesXml(XElement nodesXml)
    {
        var nodeTemplates = new Dictionary<Guid, NodeTemplate>();
        foreach (var nodeXml in nodesXml.Elements("Node"))
        {
            var idAtt = XmlUtils.GetAttributeOrThrow(nodeXml, "Id");
            var id = Guid.Parse(idAtt.Value);

            var rowAtt = XmlUtils.GetAttributeOrThrow(nodeXml, "Row");
            var row = int.Parse(rowAtt.Value, CultureInfo.InvariantCulture);

            var columnAtt = XmlUtils.GetAttributeOrThrow(nodeXml, "Column");
            var column = int.Parse(columnAtt.Value, CultureInfo.InvariantCulture);

            var xAtt = XmlUtils.GetAttributeOrThrow(nodeXml, "X");
            var x = float.Parse(xAtt.Value, CultureInfo.InvariantCulture);

            var yAtt = XmlUtils.GetAttributeOrThrow(nodeXml, "Y");
            var y = float.Parse(yAtt.Value, CultureInfo.InvariantCulture);

            nodeTemplates.Add(id,
                new NodeTemplate(new Point(column, row), new Vector2(x, y))
            );
        }
        return nodeTemplates;
    }

    /// <summary>
    /// An edge's start node is its first Node child and its end node its last, so a single Node
    /// child makes both ends the same node; an edge with no Node child makes First throw.
    /// </summary>
    private static Dictionary<Guid, EdgeTemplate> ParseEdgesXml(XElement edgesXml)
    {
        var edges = new Dictionary<Guid, EdgeTemplate>();
        foreach (var edgeXml in edgesXml.Elements("Edge"))
        {
            var idAtt = XmlUtils.GetAttributeOrThrow(edgeXml, "Id");
            var id = Guid.Parse(idAtt.Value);

            var sectionAtt = XmlUtils.GetAttributeOrThrow(edgeXml, "Section");
            var sectionId = int.Parse(sectionAtt.Value, CultureInfo.InvariantCulture);

            var mirroredAtt = XmlUtils.GetAttributeOrThrow(edgeXml, "Mirrored");
            // Convert.ToBoolean accepts the strings "True" and "False" in any case and throws on
            // other text.
            var mirrored = Convert.ToBoolean(mirroredAtt.Value, CultureInfo.InvariantCulture);

            // Side1 and Side2 are optional; a missing side becomes Guid.Empty, which later finds
            // no insertion and so yields rail 0.
            var sideOne = edgeXml.Attribute("Side1");
            var sideOneGuid = sideOne == null ? Guid.Empty : Guid.Parse(sideOne.Value);

            var sideTwo = edgeXml.Attribute("Side2");
            var sideTwoGuid = sideTwo == null ? Guid.Empty : Guid.Parse(sideTwo.Value);

            var nodesXml = edgeXml.Elements("Node").ToList();
            var startNodeIdAtt = XmlUtils.GetAttributeOrThrow(nodesXml.First(), "Id");
            var startNodeId = Guid.Parse(startNodeIdAtt.Value);
            var endNodeIdAtt = XmlUtils.GetAttributeOrThrow(nodesXml.Last(), "Id");
            var endNodeId = Guid.Parse(endNodeIdAtt.Value);

            edges.Add(id, new EdgeTemplate(sectionId, mirrored, startNodeId, endNodeId, sideOneGuid, sideTwoGuid));
        }
        return edges;
    }

    /// <summary>
    /// Each insertion carries its sash type and filling type as integers cast to the enums, its
    /// rail, the ids of its bounding edges and optional inside and outside color overrides.
    /// </summary>
    private static Dictionary<Guid, InsertionTemplate> ParseInsertionsXml(XElement insertionsXml, IReadOnlyList<ModelColor> suiteColors, bool identicalDatabase)
    {
        var insertions = new Dictionary<Guid, InsertionTemplate>();
        foreach (var insertionXml in insertionsXml.Elements("Insertion"))
        {
            var idAtt = XmlUtils.GetAttributeOrThrow(insertionXml, "Id");
            var id = Guid.Parse(idAtt.Value);

            var sashAtt = XmlUtils.GetAttributeOrThrow(insertionXml, "Sash");
            var sash = (SashType)int.Parse(sashAtt.Value, CultureInfo.InvariantCulture);

            var fillingAtt = XmlUtils.GetAttributeOrThrow(insertionXml, "FillingType");
            var fillingType = (FillingType)int.Parse(fillingAtt.Value, CultureInfo.InvariantCulture);

            var railAtt = XmlUtils.GetAttributeOrThrow(insertionXml, "Rail");
            var rail = int.Parse(railAtt.Value, CultureInfo.InvariantCulture);

            var edgeIds = new List<Guid>();
            foreach (var edgeXml in insertionXml.Elements("Edge"))
            {
                var edgeIdAtt = XmlUtils.GetAttributeOrThrow(edgeXml, "Id");
                var edgeId = Guid.Parse(edgeIdAtt.Value);
                edgeIds.Add(edgeId);
            }

            ColorOverride? colorOverrideOutside = null;
            ColorOverride? colorOverrideInside = null;
            var colorOverrideElement = insertionXml.Element("ColorOverride");
            if (colorOverrideElement != null)
            {
                // Each child of ColorOverride is read by its Orientation: "Outside" or "Inside",
                // compared case-sensitively. A later child with the same orientation replaces an
                // earlier one, and other values are ignored.
                foreach (var colorElement in colorOverrideElement.Elements())
                {
                    if (XmlUtils.GetAttributeOrThrow(colorElement, "Orientation").Value == "Outside")
                    {
                        // The use flag is read from the parent ColorOverride element, not from the
                        // child color element.
                        colorOverrideOutside = new ColorOverride(bool.Parse(XmlUtils.GetAttributeOrThrow(colorOverrideElement, "UseColorOverrideOutside").Value), ColorFromXElement(colorElement, suiteColors, identicalDatabase));
                    }
                    if (XmlUtils.GetAttributeOrThrow(colorElement, "Orientation").Value == "Inside")
                    {
                        colorOverrideInside = new ColorOverride(bool.Parse(XmlUtils.GetAttributeOrThrow(colorOverrideElement, "UseColorOverrideInside").Value), ColorFromXElement(colorElement, suiteColors, identicalDatabase));
                    }
                }
            }
            // A side that had no matching child falls back to ColorOverride.Default.
            var colorOverrides = new ColorOverrides(colorOverrideOutside ?? ColorOverride.Default, colorOverrideInside ?? ColorOverride.Default);

            insertions.Add(id, new InsertionTemplate(sash, fillingType, rail, edgeIds, colorOverrides));
        }
        return insertions;
    }

    /// <summary>
    /// Records one absolute coordinate per grid column and row, taken from the nodes on that line,
    /// and takes neighbouring differences. For example, columns = 3 with node X values 0, 1000.4
    /// and 2500 rounds to 0, 1000, 2500 and gives widths 1000 and 1500.
    /// </summary>
    private static void NodesToDistances(IReadOnlyDictionary<Guid, NodeTemplate> nodeTemplates,
        int rows, int columns,
        out int[] distancesX, out int[] distancesY)
    {
        var nodeDistancesX = new int[columns];
        var nodeDistancesY = new int[rows];
        // When several nodes share a column or row, the last one visited sets the coordinate; a
        // line with no node keeps 0.
        foreach (var nodeTemplate in nodeTemplates.Values)
        {
            nodeDistancesX[nodeTemplate.Location.X] = (int)Math.Round(nodeTemplate.Absolute.X);
            nodeDistancesY[nodeTemplate.Location.Y] = (int)Math.Round(nodeTemplate.Absolute.Y);
        }

        distancesX = new int[columns - 1];
        for (var i = 0; i < nodeDistancesX.Length - 1; i++)
        {
            distancesX[i] = nodeDistancesX[i + 1] - nodeDistancesX[i];
        }

        distancesY = new int[rows - 1];
        for (var i = 0; i < nodeDistancesY.Length - 1; i++)
        {
            distancesY[i] = nodeDistancesY[i + 1] - nodeDistancesY[i];
        }
    }

    /// <summary>
    /// Searches in two passes: first for a suite with both GUIDs plus a parameter group named in
    /// the XML, then for a suite with the permanent GUID alone. When both passes fail, the method
    /// returns false and the caller asks the user.
    /// </summary>
    private static bool TryGetSystemContainer(XElement elevationElement, bool licensed, DataAccessorContainerGroup dataAccessorContainerGroup, out SystemContainer? systemContainer, out bool updatedDatabase)
    {
        systemContainer = null;
        updatedDatabase = false;
        var systemElement = XmlUtils.GetElementOrThrow(elevationElement, "System");
        var suiteElement = XmlUtils.GetElementOrThrow(elevationElement, nameof(Suite));
        var permanentGuidElement = XmlUtils.GetElementOrThrow(suiteElement, nameof(Suite.PermanentGuid));
        var permanentGuid = Guid.Parse(permanentGuidElement.Value);
        var randomGuidElement = XmlUtils.GetElementOrThrow(suiteElement, nameof(Suite.RandomGuid));
        var randomGuid = Guid.Parse(randomGuidElement.Value);
        XmlUtils.GetAttributeOrThrow(systemElement, "Id");

        // The first pass succeeds only when the suite is found and the parameter group named in
        // the XML exists among that container's groups.
        if (TryGetSuiteBy(licensed, dataAccessorContainerGroup, suiteDefinition =>
            suiteDefinition.PermanentGuid == permanentGuid && suiteDefinition.RandomGuid == randomGuid,
            out var suiteItem,
            out var groups) &&
            TryImportParameterGroup(suiteElement, suiteItem, groups, out var groupItem))
        {
            systemContainer = new SystemContainer(suiteItem, groupItem);
            return true;
        }

        //// Now without random GUID
        updatedDatabase = true;
        // A suite matched by its permanent GUID alone counts as an updated database, so every
        // later lookup matches by values rather than by ids.
        if (TryGetSuiteBy(licensed, dataAccessorContainerGroup, suiteDefinition =>
            suiteDefinition.PermanentGuid == permanentGuid,
            out suiteItem,
            out groups))
        {
            if (!TryImportParameterGroup(suiteElement, suiteItem, groups, out groupItem))
            {
                // When the named group is missing or absent from the XML, the container's first
                // group is used; an empty group list makes the index throw.
                groupItem = new DataAccessorContainerItem<ParameterGroup>(suiteItem.DataAccessorContainer, groups[0]);
            }

            systemContainer = new SystemContainer(suiteItem, groupItem);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fails softly, returning false with a null group, both when the XML has no ParameterGroup
    /// element and when no group has that name; the name comparison is ordinal and case-sensitive.
    /// </summary>
    private static bool TryImportParameterGroup(XElement suiteElement, DataAccessorContainerItem<Suite> suite, IReadOnlyList<ParameterGroup> groups, out DataAccessorContainerItem<ParameterGroup>? parameterGroup)
    {
        parameterGroup = null;
        var parameterGroupElement = suiteElement.Element("ParameterGroup");
        if (parameterGroupElement is null)
            return false;

        var groupNameElement = XmlUtils.GetElementOrThrow(parameterGroupElement, nameof(ParameterGroup.Name));
        var groupName = groupNameElement.Value;
        var groupDefinition = groups.FirstOrDefault(group => group.Name.Equals(groupName));
        if (groupDefinition is null)
            return false;

        parameterGroup = new DataAccessorContainerItem<ParameterGroup>(suite.DataAccessorContainer, groupDefinition);
        return true;
    }

    /// <summary>
    /// Returns the first suite, in container order and then definition order, that satisfies the
    /// predicate and passes the licence check, together with all parameter groups of the same
    /// container.
    /// </summary>
    private static bool TryGetSuiteBy(bool licensed, DataAccessorContainerGroup dataAccessorContainerGroup, Func<SuiteDefinition, bool> predicate,
        out DataAccessorContainerItem<Suite>? suiteItem,
        out IReadOnlyList<ParameterGroup>? groups
    )
    {
        suiteItem = null;
        groups = null;
        foreach (var dataAccessorContainer in dataAccessorContainerGroup.DataAccessorContainers.Values)
        {
            foreach (var suiteDefinition in dataAccessorContainer.DataAccessor.GetSuiteDefinitions())
            {
                var licenseMode = suiteDefinition.License;
                // A suite counts as demo only when it carries the Demo flag without the Default
                // flag; a suite flagged with both stays available without a licence.
                var isDemo = licenseMode.HasFlag(LicenseMode.Demo) && !licenseMode.HasFlag(LicenseMode.Default);

                if (!predicate.Invoke(suiteDefinition) ||
                    (licensed == false && isDemo))
                    continue;

                var suite = dataAccessorContainer.DataAccessor.GetSuiteBy(suiteDefinition);
                suiteItem = new DataAccessorContainerItem<Suite>(dataAccessorContainer, suite);
                groups = dataAccessorContainer.DataAccessor.GetGroups().ToList();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Groups the suite's section instances by a composite key of five parameters, then looks up
    /// each imported section's key, so section ids need not agree between databases.
    /// </summary>
    private static Dictionary<int, List<SectionInstance>> SearchExistingSections(IReadOnlyDictionary<int, Dictionary<DatabaseParameterType, string>> importedSections, Suite suite)
    {
        // Keys compare ignoring case, so parameter values differing only in letter case still
        // match.
        var sectionInstancesByKey = new Dictionary<string, List<SectionInstance>>(StringComparer.InvariantCultureIgnoreCase);
        foreach (var sectionInstance in suite.SectionInstances)
        {
            sectionInstancesByKey.AddNested(SectionParameterToKey(sectionInstance.Section.SectionParameters.ToDictionary(
                parameterPair => parameterPair.Key,
                parameterPair => parameterPair.Value.ParameterValue.Original)),
                sectionInstance);
        }

        var found = new Dictionary<int, List<SectionInstance>>();
        foreach (var (id, databaseParameters) in importedSections)
        {
            var key = SectionParameterToKey(databaseParameters);
            if (sectionInstancesByKey.TryGetValue(key, out var sectionInstance))
            {
                found.Add(id, sectionInstance);
            }
        }

        return found;
    }

    /// <summary>
    /// Returns each section's parameters keyed by parameter type; duplicate section ids, or a
    /// parameter type repeated within one section, throw from Dictionary.Add.
    /// </summary>
    private static IReadOnlyDictionary<int, Dictionary<DatabaseParameterType, string>> ImportSections(XElement gridElement)
    {
        var sectionsElement = XmlUtils.GetElementOrThrow(gridElement, "Sections");

        var importSections = new Dictionary<int, Dictionary<DatabaseParameterType, string>>();
        foreach (var sectionElement in sectionsElement.Elements("Section"))
        {
            var id = int.Parse(XmlUtils.GetAttributeOrThrow(sectionElement, nameof(Section.Id)).Value, CultureInfo.InvariantCulture);
            importSections.Add(id, new());

            foreach (var databaseParameterElement in sectionElement.Elements())
            {
                // Child elements whose Key attribute is not an integer are skipped rather than
                // rejected.
                if (!int.TryParse(XmlUtils.GetAttributeOrThrow(databaseParameterElement, "Key").Value, out var key))
                    continue;

                var value = XmlUtils.GetAttributeOrThrow(databaseParameterElement, "Value");
                importSections[id].Add((DatabaseParameterType)key, value.Value);
            }
        }

        return importSections;
    }

    /// <summary>
    /// Joins five parameters in a fixed order with '|', writing an empty part for each one that is
    /// absent. For example, Deflection "10", PanelThickness "24" and PanelType "A" give
    /// "10||24|A|".
    /// </summary>
    private static string SectionParameterToKey(IReadOnlyDictionary<DatabaseParameterType, string> databaseParameters)
    {
        var keyParts = new List<string>();
        keyParts.Add(databaseParameters.TryGetValue(DatabaseParameterType.Deflection, out var deflection) ? deflection : string.Empty);
        keyParts.Add(databaseParameters.TryGetValue(DatabaseParameterType.IntermediateLayerPosition, out var position) ? position : string.Empty);
        keyParts.Add(databaseParameters.ContainsKey(DatabaseParameterType.PanelThickness) ? databaseParameters[DatabaseParameterType.PanelThickness] : string.Empty);
        keyParts.Add(databaseParameters.TryGetValue(DatabaseParameterType.PanelType, out var panelType) ? panelType : string.Empty);
        keyParts.Add(databaseParameters.TryGetValue(DatabaseParameterType.SashPosition, out var sashPosition) ? sashPosition : string.Empty);
        return string.Join('|', keyParts);
    }

    /// <summary>
    /// Picks the filling assignment that matches the glass and panel recorded in the XML: by
    /// filling id when the database is identical, otherwise by construction string ignoring case.
    /// Without a match it returns the first assignment, and an empty list throws.
    /// </summary>
    private static FillingAssignment ImportFilling(XElement importElement, IReadOnlyList<FillingAssignment> fillingAssignments, bool identicalDatabase)
    {
        var glazingElement = XmlUtils.GetElementOrThrow(importElement, nameof(ConstructionModel.Constants.Glazing));

        string? glassValue = null;
        int? glassId = null;
        var glassElement = glazingElement.Element(nameof(FillingType.Glass));
        // A Glass element missing or marked as unavailable leaves glassId and glassValue null, so
        // glass places no condition on the match.
        if (glassElement != null && bool.Parse(XmlUtils.GetAttributeOrThrow(glassElement, "IsAvailable").Value))
        {
            var glassIdAttribute = XmlUtils.GetAttributeOrThrow(glassElement, nameof(Filling.Id));
            glassId = int.Parse(glassIdAttribute.Value, CultureInfo.InvariantCulture);
            var glassValueAttribute = XmlUtils.GetAttributeOrThrow(glassElement, nameof(ConstructionModel.Constants.Value));
            glassValue = glassValueAttribute.Value;
        }

        string? panelValue = null;
        int? panelId = null;
        var panelElement = glazingElement.Element(nameof(FillingType.Panel));
        if (panelElement != null && bool.Parse(XmlUtils.GetAttributeOrThrow(panelElement, "IsAvailable").Value))
        {
            var panelIdAttribute = XmlUtils.GetAttributeOrThrow(panelElement, nameof(Filling.Id));
            panelId = int.Parse(panelIdAttribute.Value, CultureInfo.InvariantCulture);
            var panelValueAttribute = XmlUtils.GetAttributeOrThrow(panelElement, nameof(ConstructionModel.Constants.Value));
            panelValue = panelValueAttribute.Value;
        }

        return fillingAssignments.FirstOrDefault(item =>
        {
            if (identicalDatabase)
            {
                var glass = true;
                if (glassId.HasValue)
                {
                    glass &= item.TryGetFilling(FillingType.Glass, out var filling) && filling.Id == glassId.Value;
                }

                var panel = true;
                if (panelId.HasValue)
                {
                    panel &= item.TryGetFilling(FillingType.Panel, out var filling) && filling.Id == panelId.Value;
                }

                return glass && panel;
            }

            // Reached only when the database differs; ids from another database cannot be trusted,
            // so the construction strings are compared instead.
            var hasGlass = true;
            if (glassValue != null)
            {
                hasGlass &= item.TryGetFilling(FillingType.Glass, out var filling) && filling.ConstructionString.Equals(glassValue, StringComparison.InvariantCultureIgnoreCase);
            }

            var hasPanel = true;
            if (panelValue != null)
            {
                hasPanel &= item.TryGetFilling(FillingType.Panel, out var filling) && filling.ConstructionString.Equals(panelValue, StringComparison.InvariantCultureIgnoreCase);
            }

            return hasGlass && hasPanel;
        }) ?? fillingAssignments.First();
    }

    /// <summary>
    /// Returns the default colors by selection type together with the selection lock; without a
    /// ColorDefaults element it returns an empty map and ColorSelectionLock.None.
    /// </summary>
    private static Dictionary<ColorSelectionType, ModelColor> ParseDefaultColors(XElement elevationXml, IReadOnlyList<ModelColor> modelColors, bool identicalDatabase, out ColorSelectionLock colorSelectionLock)
    {
        var colors = new Dictionary<ColorSelectionType, ModelColor>();
        var colorDefaultsXml = elevationXml.Element("ColorDefaults");
        if (colorDefaultsXml == null)
        {
            colorSelectionLock = ColorSelectionLock.None;
            return colors;
        }

        var colorSelectionLockString = XmlUtils.GetAttributeOrThrow(colorDefaultsXml, nameof(ColorSelectionLock)).Value;
        colorSelectionLock = (ColorSelectionLock)int.Parse(colorSelectionLockString);
        var baseColorXml = colorDefaultsXml.Element("BaseColor");
        if (baseColorXml != null)
        {
            // Base colors fill the construction inside and outside slots, and insertion colors
            // fill the insertion slots, so the two groups never collide in the map.
            foreach (var (key, value) in ParseColorTypes(baseColorXml, modelColors, ColorSelectionType.ConstructionInside, ColorSelectionType.ConstructionOutside, identicalDatabase))
            {
                colors.Add(key, value);
            }
        }

        var insertionColorXml = colorDefaultsXml.Element("InsertionColor");
        if (insertionColorXml != null)
        {
            foreach (var (key, value) in ParseColorTypes(insertionColorXml, modelColors, ColorSelectionType.InsertionInside, ColorSelectionType.InsertionOutside, identicalDatabase))
            {
                colors.Add(key, value);
            }
        }

        return colors;
    }

    /// <summary>
    /// Definitions whose Orientation equals "Inside" exactly go to the inside slot; any other
    /// value, or no attribute at all, goes to the outside slot. Two definitions landing in one slot
    /// make Add throw.
    /// </summary>
    private static IReadOnlyDictionary<ColorSelectionType, ModelColor> ParseColorTypes(XElement colorTypeXml, IReadOnlyList<ModelColor> modelColors, ColorSelectionType colorSelectionTypeInside, ColorSelectionType colorSelectionTypeOutside, bool identicalDatabase)
    {
        var colorDict = new Dictionary<ColorSelectionType, ModelColor>();
        foreach (var colorDefinitionXml in colorTypeXml.Elements("ColorDefinition"))
        {
            var colorOrientation = colorDefinitionXml.Attribute("Orientation")?.Value;
            var colorType = ColorFromXElement(colorDefinitionXml, modelColors, identicalDatabase);
            var colorSelectionTypeTuple = colorOrientation == nameof(WallOrientation.Inside) ?
                colorSelectionTypeInside :
                colorSelectionTypeOutside;
            colorDict.Add(colorSelectionTypeTuple, colorType);
        }

        return colorDict;
    }

    /// <summary>
    /// Looks only among model colors of the stated color type. With the identical database it
    /// requires exactly one color with the stored id, and Single throws otherwise. Else it takes
    /// the first color whose ARGB value and displayable name match, and returns default when none
    /// does.
    /// </summary>
    private static ModelColor ColorFromXElement(XElement colorElement, IReadOnlyList<ModelColor> modelColors, bool identicalDatabase)
    {
        var colorIdAttribute = XmlUtils.GetAttributeOrThrow(colorElement, nameof(ModelColor.Id));
        var typeId = int.Parse(colorIdAttribute.Value, CultureInfo.InvariantCulture);
        var colorTypeAttribute = XmlUtils.GetAttributeOrThrow(colorElement, "ColorType");
        var colorType = (ModelColorType)int.Parse(colorTypeAttribute.Value);
        var colorDescriptionElement = XmlUtils.GetElementOrThrow(colorElement, "ColorDescription");
        var colorDescription = colorDescriptionElement.Value;
        var valueElement = XmlUtils.GetElementOrThrow(colorElement, "ColorValue");
        var colorAValue = XmlUtils.GetAttributeOrThrow(valueElement, "A");
        var colorRValue = XmlUtils.GetAttributeOrThrow(valueElement, "R");
        var colorGValue = XmlUtils.GetAttributeOrThrow(valueElement, "G");
        var colorBValue = XmlUtils.GetAttributeOrThrow(valueElement, "B");
        var xmlColor = Color.FromArgb(byte.Parse(colorAValue.Value), byte.Parse(colorRValue.Value), byte.Parse(colorGValue.Value), byte.Parse(colorBValue.Value));
        var modelColorsOfType = modelColors.Where(modelColor => modelColor.ModelColorType == colorType).ToList();
        if (identicalDatabase)
        {
            return modelColorsOfType.Single(modelColor => modelColor.Id == typeId);
        }

        return modelColorsOfType.FirstOrDefault(modelColor => IsColorMatch(modelColor, xmlColor, colorDescription));
    }

    /// <summary>
    /// Both the stored color and the description must agree; the name comparison ignores case.
    /// </summary>
    private static bool IsColorMatch(ModelColor modelColor, Color color, string colorDescription)
    {
        return modelColor.DatabaseColor.Color.Equals(color) && modelColor.DisplayableName.Equals(colorDescription, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Runs the default preselection configuration over a workload built from the construction.
    /// Only when a filling was not available does it write the validator's output back into the
    /// construction; every other result leaves the construction untouched.
    /// </summary>
    private static PreselectionResult ExecutePreselection(PreselectionValidator preselectionValidator, Construction construction)
    {
        var preselectionWorkloadIn = PreselectionWorkloadFactory.CreateInstance(construction, false);
        var workLoadIn = preselectionWorkloadIn.Create();
        var preselectionConfigurations = new PreselectionConfigurations(workLoadIn);
        var preselectionConfigurators = preselectionConfigurations.DefaultConfiguration();
        var preselectionResult = preselectionValidator.Execute(preselectionConfigurators, out var workloadOut);
        if (preselectionResult != PreselectionResult.FillingNotAvailable)
            return preselectionResult;

        var container = PreselectionContainerConverter.ConvertFromWorkLoad(workloadOut);
        PreselectionConstructionApplicator.ApplyToCurrentConstruction(construction, container);

        return preselectionResult;
    }

    /// <summary>
    /// Called when no database holds the XML's suite; returning false makes Import discard the
    /// transaction and report Unchanged, while returning true must supply the system container to
    /// import into.
    /// </summary>
    public delegate bool SelectSystemCallback(Construction construction, out SystemContainer? systemContainer);
}
