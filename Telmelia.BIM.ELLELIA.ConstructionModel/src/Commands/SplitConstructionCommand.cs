/*
 * Replaces one insertion surface with a new insertion for each grid cell inside that surface's
 * node bounds, all within a scoped "Split" transaction. The new insertions take the original
 * filling and the suite's default sash type for it; edges are reused from the root grid or
 * created. After the original is removed, a split preselection run must succeed, or the
 * transaction is discarded. On success, affected edges and surfaces are announced as changed and
 * the transaction is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class SplitConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly Surface _insertionToSplit;

    public SplitConstructionCommand(Construction construction, Surface insertionToSplit)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _insertionToSplit = insertionToSplit ?? throw new ArgumentNullException(nameof(insertionToSplit));
    }

    public ChangeInformationType Execute()
    {
        var payload = _construction.ElevationGridPayload;
        var filling = _insertionToSplit.GetFilling();
        var defaultSashType = payload.SystemContainer.Suite.Item.GetDefaultSashType(filling);
        // For example, nodes spanning columns 2 to 4 and rows 1 to 3 give four cells with top-left
        // corners (2,1), (3,1), (2,2) and (3,2).
        var pointBounds = PointBounds.Create(_insertionToSplit.GetNodes().ToList());
        using (_construction.TransactionHandler.CreateScoped("Split"))
        {
            var executedSuccessfulSplit = false;
            var affectedElements = new HashSet<IReadableGridElement>();
            // The loops include the maximum column and row, but there a right or down neighbour is
            // null, so BuildOrGetEdge returns null and the cell is skipped.
            for (var column = pointBounds.Min.X; column <= pointBounds.Max.X; column++)
            {
                for (var row = pointBounds.Min.Y; row <= pointBounds.Max.Y; row++)
                {
                    var upLeft = new System.Drawing.Point(column, row);
                    System.Drawing.Point? right = column == pointBounds.Max.X ? null : new System.Drawing.Point(column + 1, row);
                    System.Drawing.Point? down = row == pointBounds.Max.Y ? null : new System.Drawing.Point(column, row + 1);
                    System.Drawing.Point? downRight = column == pointBounds.Max.X || row == pointBounds.Max.Y
                        ? null
                        : new System.Drawing.Point(column + 1, row + 1);

                    // Each cell takes the two horizontal edges on rows row and row+1 and the two
                    // vertical edges on columns column and column+1 between its four corners.
                    var topEdge = BuildOrGetEdge(down, downRight);
                    var leftEdge = BuildOrGetEdge(upLeft, right);

                    var rightEdge = BuildOrGetEdge(upLeft, down);
                    var bottomEdge = BuildOrGetEdge(right, downRight);
                    var edges = new[] { topEdge, leftEdge, rightEdge, bottomEdge };
                    if (edges.Any(edge => edge == null))
                    {
                        continue;
                    }

                    var bounds = new EdgeContour(edges);

                    // A cell whose four edges do not form a valid contour gets no insertion.
                    if (!bounds.Valid)
                    {
                        continue;
                    }
                    var surface = _construction.NewInsertion(bounds, defaultSashType, filling);

                    affectedElements.UnionWith(edges);
                    affectedElements.Add(surface);

                    // Edges shared by neighbouring cells receive one surface on side 1 and the
                    // other on side 2; for example, the row+1 edge of one cell is the row edge of
                    // the cell below it.
                    topEdge.SetSurfaceSide2(surface);
                    leftEdge.SetSurfaceSide1(surface);
                    rightEdge.SetSurfaceSide2(surface);
                    bottomEdge.SetSurfaceSide1(surface);

                    executedSuccessfulSplit = true;
                }
            }

            // The original insertion is removed even when no cell produced a surface.
            _construction.Remove(_insertionToSplit);
            // Preselection workloads are created for the whole construction, and their
            // configurations are passed through Split() before they run.
            var preselectionConfigs = new PreselectionConfigurations(PreselectionWorkloadFactory
                .CreateInstance(_construction, false)
                .Create())
                .Split();
            var executedSuccessfulPreselection = new ConstructionCommandHelper(_construction)
                .ExecutePreselection(preselectionConfigs);

            if (!executedSuccessfulPreselection)
            {
                // Discarding drops the new edges and insertions together with the removal, and
                // Failed is returned without any change notifications.
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to split insertion.", LoggerPriority.Fatal);
                return ChangeInformationType.Failed;
            }

            // Size constraints are validated only after preselection has succeeded.
            _construction.Size.ValidateConstraints();

            foreach (var element in affectedElements)
            {
                _construction.TransactionHandler.Notify(
                    new ConstructionArgument(ConstructionNotification.ChangedElement, element));
            }

            // The commit also happens when no cell was split; Failed is then returned, but the
            // removal of the original insertion remains part of the committed transaction.
            _construction.TransactionHandler.Commit();

            if (executedSuccessfulSplit)
            {
                return ChangeInformationType.Changed;
            }
            LoggerSingleton.Instance.AddMessage("Unable to split insertion.", LoggerPriority.Fatal);
            return ChangeInformationType.Failed;
        }
    }

    /// <summary>
    /// Returns null when either corner is missing; otherwise returns the first Edge the root grid
    /// holds between the two points, creating one only when none exists, so neighbouring cells
    /// share edges.
    /// </summary>
    private Edge? BuildOrGetEdge(System.Drawing.Point? startNode, System.Drawing.Point? endNode)
    {
        if (!startNode.HasValue || !endNode.HasValue)
        {
            return null;
        }

        var existingEdges = _construction.RootGrid.GetElements(startNode.Value, endNode.Value).OfType<Edge>().ToList();
        if (existingEdges.Count > 0)
        {
            return existingEdges[0];
        }

        return _construction.NewEdge(startNode.Value, endNode.Value);
    }
}
