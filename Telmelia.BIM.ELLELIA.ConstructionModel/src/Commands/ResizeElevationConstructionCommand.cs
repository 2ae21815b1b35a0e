/*
 * Changes the number of rows and columns of an elevation grid by growing or shrinking its
 * edge-and-insertion topology one node column or row at a time, then re-running preselection.
 * Execute checks the suite, the requested counts and the glass filling, then opens a scoped
 * transaction. It adjusts columns first, so rows are added or removed across the already updated
 * width. Adding builds new outer edges and one four-edge insertion per new cell. Removing deletes
 * the edges on the last node line, then detaches or rebuilds the insertions that lost them, using
 * a row- or column-keyed dictionary shared between its two passes. If preselection fails the
 * transaction is discarded; otherwise every element is notified and the transaction committed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Extensions;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

/// <summary>
/// Resize command for one construction; each instance carries the target counts, and all work
/// happens in Execute against the construction's root grid, size axes and transaction handler.
/// </summary>
public sealed class ResizeElevationConstructionCommand : IConstructionCommand
{
    /// <summary>
    /// Construction whose grid, axes and transaction handler are read and changed; the constructor
    /// guarantees it is not null.
    /// </summary>
    private readonly Construction _construction;

    /// <summary>
    /// Requested cell counts; Execute compares them with the Y and X axis CurrentLength and returns
    /// Unchanged for values below 1.
    /// </summary>
    private readonly int _rows;
    private readonly int _columns;

    public ResizeElevationConstructionCommand(Construction construction, int rows, int columns)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _rows = rows;
        _columns = columns;
    }

    /// <summary>
    /// Resizing requires a mullion in the suite content and no lift-and-slide content; a null suite
    /// throws rather than returning false.
    /// </summary>
    public static bool CanBeResized(Suite suite)
    {
        if (suite == null)
            throw new ArgumentNullException(nameof(suite));

        if (!suite.SuiteContent.ContainsMullion)
            return false;

        if (suite.SuiteContent.ContainsLiftAndSlide)
            return false;

        return true;
    }

    public ChangeInformationType Execute()
    {
        var grid = _construction.ElevationGridPayload;
        var suiteContainer = grid.SystemContainer.Suite;
        var fillingAssignment = grid.FillingAssignment;

        // Suite-Container-Check
        if (!CanBeResized(suiteContainer.Item))
            return ChangeInformationType.Unchanged;

        if (_columns < 1 || _rows < 1)
            return ChangeInformationType.Unchanged;

        // Axis lengths count cells, so equality with the requested rows and columns means there is
        // nothing to do; this check runs before any transaction is opened.
        var areAxesUnchanged = _construction.Size[FieldDirection.AxisY].CurrentLength == _rows
                               && _construction.Size[FieldDirection.AxisX].CurrentLength == _columns;

        if (areAxesUnchanged)
            return ChangeInformationType.Unchanged;

        // Every cell created while growing gets this glass filling, so a missing glass entry
        // throws before anything is modified.
        if (!fillingAssignment.TryGetFilling(FillingType.Glass, out var glass))
            throw new Exception("FillingAssignment contains no glass");

        // The glass sash type is used for every new insertion and for neighbours reset during
        // removal; the panel one is only passed to preselection.
        var defaultSashTypeForGlass = suiteContainer.Item.GetDefaultSashType(fillingAssignment.Glass);
        var defaultSashTypeForPanel = suiteContainer.Item.GetDefaultSashType(fillingAssignment.Panel);

        // Everything below runs inside this scoped transaction, which the failure path discards
        // and the success path commits.
        using var wrapper = _construction.TransactionHandler.CreateScoped("ResizeByGrid");

        // Counts are in nodes, one more than cells: two columns give existingColumns 3 (nodes x
        // 0..2), and growing to four loops while it is below 5, calling AddEdgesHorizontal with 3
        // and then 4.
        var existingRows = _construction.Size[FieldDirection.AxisY].CurrentLength + 1;
        var existingColumns = _construction.Size[FieldDirection.AxisX].CurrentLength + 1;

        // Reset
        _construction.NewConstruction(_columns, _rows, true);

        // Add edges
        for (; existingColumns < _columns + 1; ++existingColumns)
            AddEdgesHorizontal(defaultSashTypeForGlass, glass, existingRows, existingColumns);

        // Shrinking removes the last node column per pass, e.g. from 5 nodes to 3 takes passes
        // with 5 and 4. The row loops then run with existingColumns equal to _columns + 1, so
        // added or removed rows span the new width.
        for (; existingColumns > _columns + 1; --existingColumns)
            RemoveEdgesHorizontal(defaultSashTypeForGlass, existingColumns, existingRows);

        // Add edges vertical
        for (; existingRows < _rows + 1; ++existingRows)
            AddEdgesVertical(defaultSashTypeForGlass, glass, existingRows, existingColumns);

        // Remove edges vertical
        for (; existingRows > _rows + 1; --existingRows)
            RemoveEdgesVertical(defaultSashTypeForGlass, existingRows, existingColumns);

        // Preselection runs on the reshaped construction with the maximal force configuration,
        // built from the glass and panel default sash types.
        var workload = PreselectionWorkloadFactory.CreateInstance(_construction, false)
            .Create();
        var configurations = new PreselectionConfigurations(workload)
            .MaximalForceConfiguration(defaultSashTypeForGlass.AsDataBaseType(),
                defaultSashTypeForPanel.AsDataBaseType());

        var successPreselection = new ConstructionCommandHelper(_construction)
            .ExecutePreselection(configurations);
        // On failure the whole resize is discarded and Failed is returned without sending any
        // notification.
        if (!successPreselection)
        {
            LoggerSingleton.Instance.AddMessage("Unable to preselect.", LoggerPriority.None);
            _construction.TransactionHandler.Discard();
            return ChangeInformationType.Failed;
        }

        // Adjust axes and notification
        _construction.Size.ValidateConstraints();
        // Every root grid element is reported as changed, not only the touched ones, followed by
        // one grid-resized notification before the commit.
        foreach (var element in _construction.RootGrid.Elements)
            _construction.TransactionHandler.Notify(
                new ConstructionArgument(ConstructionNotification.ChangedElement, element));

        _construction.TransactionHandler.Notify(
            new ConstructionArgument(ConstructionNotification.ResizedGrid, _construction.RootGrid));

        _construction.TransactionHandler.Commit();

        return ChangeInformationType.Changed;
    }

    /// <summary>
    /// Appends one cell row below node row existingRows - 1: for each node column it creates a
    /// vertical edge down to the new node row and, except after the last column, a horizontal edge
    /// along it. With existingColumns 3 that is 3 vertical and 2 horizontal edges, then 2
    /// insertions.
    /// </summary>
    private void AddEdgesVertical(SashType defaultSashType, Filling filling, int existingRows, int existingColumns)
    {
        var newOuterEdges = new List<Edge>();
        for (var x = 0; x < existingColumns; ++x)
        {
            newOuterEdges.Add(
                _construction.NewEdge(new Point(x, existingRows - 1), new Point(x, existingRows)));

            if (x < existingColumns - 1)
                newOuterEdges.Add(
                    _construction.NewEdge(new Point(x, existingRows), new Point(x + 1, existingRows)));
        }

        // Each cell's path is listed as above, left, below, right; only the above edge, the former
        // bottom border, predates this call.
        for (var column = 1; column < existingColumns; ++column)
        {
            var edgeLeft = GetEdge(new Point(column - 1, existingRows - 1), new Point(column - 1, existingRows));
            var edgeBelow = GetEdge(new Point(column - 1, existingRows), new Point(column, existingRows));
            var edgeRight = GetEdge(new Point(column, existingRows - 1), new Point(column, existingRows));
            var edgeAbove = GetEdge(new Point(column - 1, existingRows - 1), new Point(column, existingRows - 1));

            var newPath = new List<Edge> { edgeAbove, edgeLeft, edgeBelow, edgeRight };
            // Edges that existed before now sit between two cells and lose their payload; the list
            // is materialised before payloads are changed.
            foreach (var oldEdge in newPath.Except(newOuterEdges).ToList().Where(edge => edge.GetPayload() != null))
            {
                oldEdge.SetPayload(null);
            }

            CreateInsertions(defaultSashType, filling, newPath);
        }
    }

    /// <summary>
    /// Column counterpart of AddEdgesVertical: new edges run from node column existingColumns - 1
    /// to existingColumns and down the new column, and the former right border becomes the shared
    /// left edge of each new cell.
    /// </summary>
    private void AddEdgesHorizontal(SashType defaultSashType, Filling filling, int existingRows, int existingColumns)
    {
        var columns = existingColumns;

        var newOuterEdges = new List<Edge>();
        for (var y = 0; y < existingRows; ++y)
        {
            newOuterEdges.Add(
                _construction.NewEdge(new Point(columns - 1, y), new Point(columns, y)));

            if (y < existingRows - 1)
                newOuterEdges.Add(
                    _construction.NewEdge(new Point(columns, y), new Point(columns, y + 1)));
        }

        for (var row = 1; row < existingRows; ++row)
        {
            var edgeLeft = GetEdge(new Point(columns - 1, row - 1), new Point(columns - 1, row));
            var edgeBelow = GetEdge(new Point(columns - 1, row), new Point(columns, row));
            var edgeRight = GetEdge(new Point(columns, row), new Point(columns, row - 1));
            var edgeAbove = GetEdge(new Point(columns, row - 1), new Point(columns - 1, row - 1));

            var newPath = new List<Edge> { edgeAbove, edgeLeft, edgeBelow, edgeRight };
            foreach (var oldEdge in newPath.Except(newOuterEdges).ToList().Where(edge => edge.GetPayload() != null))
            {
                oldEdge.SetPayload(null);
            }

            CreateInsertions(defaultSashType, filling, newPath);
        }
    }

    /// <summary>
    /// Expects the edges ordered above, left, below, right and throws unless they form a valid
    /// contour of exactly four edges. The new insertion becomes side 1 of the above and right edges
    /// and side 2 of the left and below edges, the convention the removal methods read back.
    /// </summary>
    private void CreateInsertions(SashType defaultSashType, Filling filling, IReadOnlyList<Edge> edges)
    {
        var newPath = new EdgeContour(edges);
        if (!newPath.Valid || newPath.Count != 4)
            throw new InvalidOperationException("Invalid edge path.");

        var newInsertion = _construction.NewInsertion(newPath, defaultSashType, filling);


        edges[0].SetSurfaceSide1(newInsertion);
        edges[1].SetSurfaceSide2(newInsertion);
        edges[2].SetSurfaceSide2(newInsertion);
        edges[3].SetSurfaceSide1(newInsertion);
    }

    /// <summary>
    /// Removes node row existingRows - 1 and the bottom cell row. The first pass records, per
    /// column, the insertion above each removed horizontal edge and deletes all edges at those
    /// nodes. The second pass walks the new bottom line existingRows - 2, then either detaches each
    /// recorded insertion at an existing edge or closes it with new border edges.
    /// </summary>
    private void RemoveEdgesVertical(SashType defaultSashType, int existingRows, int existingColumns)
    {
        var insertions = new Dictionary<int, Surface>();

        var rowToRemove = existingRows - 1;
        // Only the node in row rowToRemove does any work, so each column is visited once.
        for (var column = 0; column < existingColumns; ++column)
        {
            for (var row = 0; row < existingRows; ++row)
            {
                if (row == rowToRemove)
                    RemoveInsertionVertical(column, row, insertions);
            }
        }

        var indexToRemove = existingRows - 2;

        var newBorderEdges = new List<Edge>();
        for (var column = 0; column < existingColumns - 1; ++column)
        {
            var edge = GetEdge(new Point(column, indexToRemove), new Point(column + 1, indexToRemove));
            var insertion = insertions[column];
            // An existing edge here separates the removed cell from the one above, so the removed
            // insertion is dropped and this edge becomes the outer border.
            if (edge != null)
            {
                var side = edge.GetSurfaceSideNumber(insertion);
                // 3 - side picks the opposite side: 1 gives 2 and 2 gives 1.
                var otherInsertion = GetSurfaceSide(edge, 3 - side);
                SetSurfaceSide(edge, side, null);

                // If any payload edge of the removed insertion has a section with DoubleCasement
                // above 0, the remaining neighbour is reset to the default glass sash type.
                if (insertion.Edges
                        .Where(edge => edge.GetPayload() != null)
                        .FirstOrDefault(edge => edge.GetSection()?.Section.DoubleCasement > 0) != null)
                {
                    otherInsertion.UpdatePayload<InsertionGridPayload>(payload =>
                        payload with { SashType = defaultSashType });
                }

                edge.SetPayload(null);
                _construction.Remove(insertion);
                continue;
            }

            // No edge here means the insertion spanned across this line. A new border edge is
            // collected, and collecting continues until the insertion's surviving edges plus the
            // collected ones form a valid contour, which can take several columns for a merged
            // cell.
            var edgeAbove = _construction.NewEdge(new Point(column, indexToRemove), new Point(column + 1, indexToRemove));
            newBorderEdges.Add(edgeAbove);
            var edgesOfNewInsertion = GetEdgesOfNewInsertion(insertion, newBorderEdges);
            if (!edgesOfNewInsertion.Valid)
                continue;

            // The replacement keeps the old sash type and filling and takes over the old
            // insertion's edge sides; the collected border edges get it as side 2.
            var newInsertion = CreateNewInsertion(insertion, edgesOfNewInsertion);
            SetSurfaces(insertion, newInsertion);
            foreach (var newLowerBorderEdges in newBorderEdges)
            {
                newLowerBorderEdges.SetSurfaceSide2(newInsertion);
            }

            newBorderEdges.Clear();
            _construction.Remove(insertion);
        }
    }

    /// <summary>
    /// Column counterpart of RemoveEdgesVertical: removes node column existingColumns - 1, keys the
    /// recorded insertions by row, and sets collected border edges to side 1 of a rebuilt
    /// insertion.
    /// </summary>
    private void RemoveEdgesHorizontal(SashType defaultSashType, int existingColumns, int existingRows)
    {
        var insertions = new Dictionary<int, Surface>();

        // Mark the insertions that will become outer edges
        var columnToRemove = existingColumns - 1;
        // Rows run top to bottom and each pass deletes every edge at its node, so at row r the
        // vertical edge coming from r - 1 is already gone and the one down to r + 1 is found; the
        // last node row adds no key.
        for (var row = 0; row < existingRows; ++row)
        {
            for (var column = 0; column < existingColumns; ++column)
            {
                if (column == columnToRemove)
                    RemoveInsertionHorizontal(column, row, insertions);
            }
        }

        var indexToRemove = existingColumns - 2;
        var newBorderEdges = new List<Edge>();
        for (var row = 0; row < existingRows - 1; ++row)
        {
            var edge = GetEdge(new Point(indexToRemove, row), new Point(indexToRemove, row + 1));
            // Throws if no insertion was recorded for this row.
            var insertion = insertions[row];
            if (edge != null)
            {
                var side = edge.GetSurfaceSideNumber(insertion);
                var otherInsertion = GetSurfaceSide(edge, 3 - side);
                SetSurfaceSide(edge, side, null);

                if (insertion.Edges
                        .Where(edge => edge.GetPayload() != null)
                        .FirstOrDefault(edge => edge.GetSection()?.Section.DoubleCasement > 0) != null)
                {
                    otherInsertion.UpdatePayload<InsertionGridPayload>(payload =>
                        payload with { SashType = defaultSashType });
                }

                edge.SetPayload(null);
                _construction.Remove(insertion);
            }
            else
            {
                var edgeLeft = _construction.NewEdge(new Point(indexToRemove, row), new Point(indexToRemove, row + 1));
                newBorderEdges.Add(edgeLeft);
                var edgesOfNewInsertion = GetEdgesOfNewInsertion(insertion, newBorderEdges);
                if (edgesOfNewInsertion.Valid)
                {
                    var newInsertion = CreateNewInsertion(insertion, edgesOfNewInsertion);
                    SetSurfaces(insertion, newInsertion);
                    foreach (var edgeOfTheNewInsertion in newBorderEdges)
                    {
                        edgeOfTheNewInsertion.SetSurfaceSide1(newInsertion);
                    }

                    newBorderEdges.Clear();
                    _construction.Remove(insertion);
                }
            }
        }
    }

    /// <summary>
    /// Records the side-2 insertion of the first horizontal edge at the node under the column key,
    /// then deletes every edge at the node; Add throws on a repeated column.
    /// </summary>
    private void RemoveInsertionVertical(int column, int row, IDictionary<int, Surface> insertions)
    {
        var edges = GetEdges(new Point(column, row));
        var edgeAbove = edges.FirstOrDefault(edge => edge.GetAlignment() == Alignment.Horizontal);
        if (edgeAbove != null)
        {
            insertions.Add(column, edgeAbove.SurfaceSide2!);
        }

        foreach (var edge in edges)
        {
            _construction.Remove(edge);
        }
    }

    /// <summary>
    /// Records the side-1 insertion of the first vertical edge at the node under the row key, then
    /// deletes every edge at the node; Add throws on a repeated row.
    /// </summary>
    private void RemoveInsertionHorizontal(int column, int row, IDictionary<int, Surface> insertions)
    {
        var edges = GetEdges(new Point(column, row));
        var edgeRight = edges.FirstOrDefault(edge => edge.GetAlignment() == Alignment.Vertical);
        if (edgeRight != null)
        {
            insertions.Add(row, edgeRight.SurfaceSide1!);
        }

        foreach (var edge in edges)
        {
            _construction.Remove(edge);
        }
    }

    private List<Edge> GetEdges(Point node)
    {
        return _construction.RootGrid.GetElements(node).OfType<Edge>().ToList();
    }

    /// <summary>
    /// Returns the first edge between the two nodes, or null, which the removal methods use to tell
    /// a separating edge from a spanning insertion.
    /// </summary>
    private Edge GetEdge(Point node1, Point node2)
    {
        return _construction.RootGrid.GetElements(node1, node2).OfType<Edge>().FirstOrDefault();
    }

    /// <summary>
    /// Any side other than 1 or 2 throws.
    /// </summary>
    private static Surface GetSurfaceSide(Edge edge, int side)
    {
        return side switch
        {
            1 => edge.SurfaceSide1,
            2 => edge.SurfaceSide2,
            _ => throw new ArgumentOutOfRangeException(nameof(side), side, null)
        };
    }

    private static void SetSurfaceSide(Edge edge, int side, Surface surface)
    {
        switch (side)
        {
            case 1:
                edge.SetSurfaceSide1(surface);
                break;
            case 2:
                edge.SetSurfaceSide2(surface);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(side), side, null);
        }
    }

    /// <summary>
    /// If the old insertion has an edge whose section has DoubleCasement above 0, payloads on the
    /// edges shared by the two insertions on that edge's sides are cleared. A new insertion with
    /// the old sash type and filling is then created on the given contour.
    /// </summary>
    private Surface CreateNewInsertion(Surface insertion, EdgeContour pathInsertionEdgesList)
    {
        var innerEdge = insertion.Edges.FirstOrDefault(edge =>
            edge.GetSection()?.Section.DoubleCasement > 0);

        if (innerEdge != null)
        {
            var sourceInsertions = new List<Surface> { innerEdge.SurfaceSide1!, innerEdge.SurfaceSide2! };
            var sourceEdges = InsertionExtensions.SharingEdges(sourceInsertions);
            foreach (var edge in sourceEdges)
            {
                edge.SetPayload(null);
            }
        }

        return _construction.NewInsertion(pathInsertionEdgesList,
            insertion.GetSashType(),
            insertion.GetFilling());
    }

    /// <summary>
    /// Keeps only the old insertion's edges still in the root grid, dropping those deleted by the
    /// removal pass, and appends the new border edges.
    /// </summary>
    private EdgeContour GetEdgesOfNewInsertion(Surface insertion, IReadOnlyList<Edge> newBorderEdges)
    {
        var edges = insertion.Edges.Where(_construction.RootGrid.ContainsElement).ToList();
        edges.AddRange(newBorderEdges);

        return new EdgeContour(edges);
    }

    /// <summary>
    /// Moves side references from the old to the new insertion on the new insertion's edges; throws
    /// unless at least one edge held the old insertion on side 1 and one on side 2.
    /// </summary>
    private static void SetSurfaces(Surface oldInsertion, Surface newInsertion)
    {
        var leftEdges = newInsertion.Edges.Where(edge =>
            edge.SurfaceSide1?.Equals(oldInsertion) == true).ToList();
        var belowEdges = newInsertion.Edges.Where(edge =>
            edge.SurfaceSide2?.Equals(oldInsertion) == true).ToList();

        if(!leftEdges.Any() || !belowEdges.Any())
            throw new ArgumentException("Unable to create insertion due missing edges.");
        foreach (var edge in leftEdges)
        {
            edge.SetSurfaceSide1(newInsertion);
        }

        foreach (var edge in belowEdges)
        {
            edge.SetSurfaceSide2(newInsertion);
        }
    }
}
