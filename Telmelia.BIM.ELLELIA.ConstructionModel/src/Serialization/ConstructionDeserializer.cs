/*
 * Rebuilds a Construction from a serialized elevation string. Deserialize parses the text into an
 * ElevationModel and resolves the suite, parameter group and filling assignment from the data
 * accessor containers. Then, inside one scoped transaction, it resets the colors, recreates the
 * grid with the stored X and Y distances, sets the elevation payload, imports edges and
 * insertions, validates sizes, sends change notifications and commits. ImportGrid works in three
 * passes: edges first, then insertions built from those edges, then linking edge sides to
 * insertions by their serialized ids.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Serialization;
using ColorModel = Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models.ColorModel;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization;

/// <summary>
/// Each Deserialize call clears the wrapped construction and replaces its whole content with the
/// imported elevation.
/// </summary>
public sealed class ConstructionDeserializer
{
    private readonly Construction _construction;
    private readonly DataAccessorContainerGroup _dataAccessorContainerGroup;
    private readonly IDeserializer _deserializer;

    public ConstructionDeserializer(
        Construction construction,
        DataAccessorContainerGroup dataAccessorContainerGroup,
        IDeserializer deserializer
    )
    {
        this._construction = construction ?? throw new ArgumentNullException(nameof(construction));
        this._dataAccessorContainerGroup = dataAccessorContainerGroup ?? throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
        this._deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
    }

    public void Deserialize(string elevationData)
    {
        if (elevationData == null)
        {
            throw new ArgumentNullException(nameof(elevationData));
        }

        var elevation = this._deserializer.Deserialize<ElevationModel>(elevationData);

        var elevationGridPayload = this._construction.ElevationGridPayload;
        // The system container and filling assignment are resolved before the transaction opens. A
        // missing database, suite, group or filling therefore throws before the construction is
        // touched.
        var systemContainer = this.GenerateSystemContainer(elevation.Suite);
        // Compared with the current payload only to decide which change notifications are sent
        // after the grid is rebuilt.
        var systemContainerChanged = !elevationGridPayload.SystemContainer.Equals(systemContainer);
        // Single throws if no assignment, or more than one, matches both the glass id and the
        // panel id of the elevation.
        var fillingAssignment = systemContainer.Suite.Item.FillingAssignments.Single(
            item => item.TryGetFillingId(FillingType.GlassId) == elevation.Filling.GlassId && item.TryGetFillingId(FillingType.PanelId) == elevation.Filling.PanelId
        );
        var fillingAssignmentChanged = !elevationGridPayload.FillingAssignment.Equals(fillingAssignment);

        // The scope lives until the method returns. Commit is called inside it, so an exception
        // thrown before Commit leaves the scope without a commit.
        using var __ = this._construction.TransactionHandler.CreateScoped("Import via version stack");

        // Reset runs before the lock and the four colors are applied, so settings from the
        // previous construction do not survive the import. Colors are resolved against the newly
        // selected suite.
        this._construction.ColorSelection.Reset();
        var colorSettings = elevation.ColorSettings;
        this._construction.ColorSelection.ColorSelectionLock = (ColorSelectionLock)colorSettings.ColorSelectionLock;
        this.ImportColorSettings(colorSettings, systemContainer.Suite);
        this._construction.Clear();
        // The field count per axis comes from the number of stored distances. For example,
        // DistanceX = [1000, 500] creates two X fields.
        this._construction.NewConstruction(elevation.Grid.DistanceX.Count, elevation.Grid.DistanceY.Count, true);
        // The field index maps directly into the distance list: field 0 gets 1000 and field 1 gets
        // 500. The index always stays in range because the fields were created from these same
        // counts.
        this._construction.Size[FieldDirection.AxisX].UpdateAllFields((index, _) => elevation.Grid.DistanceX[index]);
        this._construction.Size[FieldDirection.AxisY].UpdateAllFields((index, _) => elevation.Grid.DistanceY[index]);
        // The payload is set before ImportGrid, so edges and insertions are created while the new
        // system and filling are already in place.
        this._construction.ElevationGridPayload = new ElevationGridPayload(
            systemContainer,
            fillingAssignment,
            GetElevationInformation(elevation.ElevationInformation),
            GetSillInformation(elevation.SillInformation),
            GetWallInformation(elevation.WallInformation)
        );
        this.ImportGrid(elevation.Grid, systemContainer.Suite);
        // Validation runs only after every field size and every edge exists.
        this._construction.Size.ValidateConstraints();
        this._construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.CreatedGrid, this._construction.RootGrid));
        // A system change also reports a filling change. A filling change alone reports only
        // ChangedFilling.
        if (systemContainerChanged)
        {
            this._construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedSystem, this._construction.RootGrid));
            this._construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling, this._construction.RootGrid));
        }
        else if (fillingAssignmentChanged)
        {
            this._construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling, this._construction.RootGrid));
        }

        // Every element of the rebuilt root grid is reported as changed, whether or not it existed
        // before.
        foreach (var element in this._construction.RootGrid.Elements)
        {
            this._construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedElement, element));
        }

        this._construction.TransactionHandler.Commit();
    }

    /// <summary>
    /// Edge ids and insertion ids are local to the model and used only to connect the passes. Both
    /// dictionaries throw on duplicate ids.
    /// </summary>
    private void ImportGrid(GridModel grid, DataAccessorContainerItem<Suite> suite)
    {
        // import edges
        var edgeRepresentations = new Dictionary<int, (EdgeModel edgeRepresentation, Edge edge)>();
        foreach (var edgeRepresentation in grid.Edges)
        {
            var edge = this._construction.NewEdge(edgeRepresentation.StartNode, edgeRepresentation.EndNode);
            var edgeSection = edgeRepresentation.SectionInstance;
            // Matched on both section id and mirroring. Single throws when the suite has no such
            // instance or has several.
            var sectionInstance = suite.Item.SectionInstances.Single(section => section.Section.Id == edgeSection.Id && section.IsInstanceMirrored == edgeSection.InstanceMirrored);
            edge.SetPayload(new SectionGridPayload(sectionInstance));
            edgeRepresentations.Add(edgeRepresentation.Id, (edgeRepresentation, edge));
        }

        // import insertions
        var insertionRepresentations = new Dictionary<int, (InsertionModel insertionRepresentation, Surface inserion)>();
        foreach (var insertionRepresentation in grid.Insertions)
        {
            // Edges are gathered in the dictionary's enumeration order, not the order listed in
            // the insertion. Edge ids not found among the imported edges are silently dropped from
            // the contour.
            var edgesOfInsertion = edgeRepresentations.Where(pair => insertionRepresentation.Edges.Contains(pair.Key)).Select(pair => pair.Value.edge).ToList();
            if (!suite.Item.Fillings.TryGetValue(insertionRepresentation.FillingId, out var filling))
            {
                throw new Exception("Unable to find filling of insertion.");
            }

            var contour = new EdgeContour(edgesOfInsertion);
            // The serialized sash type is an integer cast straight to SashType, without a range
            // check.
            var insertion =
                this._construction.NewInsertion(contour, (SashType)insertionRepresentation.SashType, filling);
            // The with expression copies the payload that NewInsertion created and replaces only
            // its color overrides. An override color that cannot be resolved becomes null while
            // its use flag is kept.
            insertion.UpdatePayload<InsertionGridPayload>(payload => payload with
                    {
                        ColorOverrides = new ColorOverrides(
                            new ColorOverride(insertionRepresentation.UseOverrideColorOutside, GetColor(insertionRepresentation.OverrideColorOutside, suite)),
                            new ColorOverride(insertionRepresentation.UseOverrideColorInside, GetColor(insertionRepresentation.OverrideColorInside, suite))
                        )
                    });

            insertionRepresentations.Add(insertionRepresentation.Id, (insertionRepresentation, insertion));
        }

        // link edges and insertions
        foreach (var pair in edgeRepresentations)
        {
            var edgeRepresentation = pair.Value.edgeRepresentation;
            var edge = pair.Value.edge;

            // -1 marks an edge side with no insertion. Any other id must name an imported
            // insertion, or Single throws.
            if (edgeRepresentation.InsertionSide1 != -1)
            {
                edge.SetSurfaceSide1(insertionRepresentations.Single(pair => edgeRepresentation.InsertionSide1 == pair.Key).Value.inserion);
            }

            if (edgeRepresentation.InsertionSide2 != -1)
            {
                edge.SetSurfaceSide2(insertionRepresentations.Single(pair => edgeRepresentation.InsertionSide2 == pair.Key).Value.inserion);
            }
        }
    }

    /// <summary>
    /// Each slot is set even when GetColor yields null, in which case null is passed to
    /// TrySetColor.
    /// </summary>
    private void ImportColorSettings(ColorGroupModel colorSettings, DataAccessorContainerItem<Suite> suite)
    {
        this._construction.ColorSelection.TrySetColor(ColorSelectionType.BaseColorInside, GetColor(colorSettings.BaseColorInside, suite), true);
        this._construction.ColorSelection.TrySetColor(ColorSelectionType.BaseColorOutside, GetColor(colorSettings.BaseColorOutside, suite), true);
        this._construction.ColorSelection.TrySetColor(ColorSelectionType.InsertionColorInside, GetColor(colorSettings.InsertionColorInside, suite), true);
        this._construction.ColorSelection.TrySetColor(ColorSelectionType.InsertionColorOutside, GetColor(colorSettings.InsertionColorOutside, suite), true);
    }

    private static ElevationInformation GetElevationInformation(ElevationInformationModel elevationInformation) =>
        new(elevationInformation.Name, elevationInformation.Comment, elevationInformation.Description);

    /// <summary>
    /// Arguments are positional, so their order must match the SillInformation constructor exactly.
    /// Several are booleans and numbers, and a swap would still compile.
    /// </summary>
    private static SillInformation GetSillInformation(SillInformationModel sillInformation) => new(
        sillInformation.OffsetDepth, sillInformation.OffsetHeight,
        sillInformation.LedgeAvailable, sillInformation.LedgeThickness, sillInformation.LedgeTilt, sillInformation.LedgeDepth, sillInformation.LedgeMounting, sillInformation.LedgeDrip,
        sillInformation.ProfileAvailable, sillInformation.ProfileDepth, sillInformation.ProfileHeight);

    private static WallInformation GetWallInformation(WallInformationModel wallInformation) => new(
        wallInformation.OverallStrength,
        wallInformation.WallSplit, wallInformation.UseExteriorReference, wallInformation.UseFloorReference, wallInformation.UseCeilingReference, wallInformation.RebateDistance,
        wallInformation.InteriorStrength, wallInformation.InteriorTop, wallInformation.InteriorBottom, wallInformation.InteriorLeft, wallInformation.InteriorRight,
        wallInformation.ExteriorStrength, wallInformation.ExteriorTop, wallInformation.ExteriorBottom, wallInformation.ExteriorLeft, wallInformation.ExteriorRight);

    /// <summary>
    /// Returns null both when no color is stored and when the suite has no color with that type and
    /// id. With duplicates, the first match in the suite's list wins.
    /// </summary>
    private static ModelColor? GetColor(ColorModel? color, DataAccessorContainerItem<Suite> suite)
    {
        if (color == null)
        {
            return null;
        }

        // The stored integer is cast to ModelColorType without a range check. An unknown value
        // simply matches no suite color.
        var modelColorType = (ModelColorType)color.ColorType;
        return suite.Item.Colors.Where(databaseColor => databaseColor.ModelColorType == modelColorType).FirstOrDefault(databaseColor => databaseColor.Id == color.Id);
    }

    /// <summary>
    /// Looks up the data accessor container by the stored database identifier, loads the suite by
    /// id from that accessor, and pairs it with the parameter group. Both items share the same
    /// container.
    /// </summary>
    private SystemContainer GenerateSystemContainer(SystemModel system)
    {
        var databaseId = system.DatabaseUniqueIdentifier;
        if (!this._dataAccessorContainerGroup.DataAccessorContainers.TryGetValue(databaseId, out var dataAccessorContainer))
        {
            throw new Exception("Unable to find dataAccessorContainer of databaseId.");
        }

        var suiteId = system.SuiteId;
        // Single throws if the accessor lists no suite definition with the stored id, or several.
        var suiteDefinition = dataAccessorContainer.DataAccessor.GetSuiteDefinitions().Single(item => item.Id == suiteId);
        var suite = dataAccessorContainer.DataAccessor.GetSuiteBy(suiteDefinition);
        var suiteContainer = new DataAccessorContainerItem<Suite>(dataAccessorContainer, suite);

        // The group is searched among all groups of the accessor, not only those of the chosen
        // suite. Single throws on a missing or duplicated id.
        var group = dataAccessorContainer.DataAccessor.GetGroups().Single(group => group.Id == system.GroupId);
        var groupContainer = new DataAccessorContainerItem<ParameterGroup>(suiteContainer.DataAccessorContainer, group);

        return new SystemContainer(suiteContainer, groupContainer);
    }
}
