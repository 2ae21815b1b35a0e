/*
 * Merges a set of insertion surfaces into one new insertion. It uses the bounding box of their
 * nodes to split the edges lying fully inside it: those on the box border form the outline, and
 * the rest lie inside. The outline must form a valid contour. Surfaces touching an inner edge are
 * then replaced by a new insertion built on the contour, and the inner edges are removed.
 * Preselection is then rerun starting from the contour edges with the merge configuration,
 * followed by validation, notification and commit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class MergeConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly IReadOnlyList<Surface> _insertions;
    /// <summary>
    /// Used as the sash type of the new merged insertion; the filling comes from the first
    /// insertion, so at least one insertion is expected.
    /// </summary>
    private readonly SashType _sashType;

    public MergeConstructionCommand(Construction construction, IReadOnlyList<Surface> insertions, SashType sashType)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _insertions = insertions ?? throw new ArgumentNullException(nameof(insertions));
        _sashType = sashType;
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("Merge"))
        {
            // Alle Knoten der Elemente ermitteln
            var allNodes = _insertions.SelectMany(element => element.GetNodes()).ToList();
            // Alle aussenliegenden Kanten der Elemente ermitteln
            var nodeBounds = PointBounds.Create(allNodes);
            var boundingEdges = new HashSet<Edge>();
            var envelopeEdges = new HashSet<Edge>();
            // The edge list is copied with ToList before looping. An edge counts only if all its
            // nodes lie within the bounds, so edges that merely touch the area from outside are
            // ignored.
            foreach (var edge in _construction.RootGrid.Elements.OfType<Edge>().Where(element => element.GetNodes().All(nodeBounds.IsInBounds)).ToList())
            {
                // Example: insertions spanning x 0 to 2000 and y 0 to 1000. A vertical edge at x 0
                // is a bounding edge, while a vertical edge at x 1000 goes into envelopeEdges.
                if (IsBoundingEdge(edge, nodeBounds))
                {
                    boundingEdges.Add(edge);
                    continue;
                }

                envelopeEdges.Add(edge);
            }

            // Only the bounding edges form the contour; if they do not close into a valid contour,
            // the scope is discarded before anything is changed.
            var edgeContour = new EdgeContour(boundingEdges);
            if (!edgeContour.Valid)
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to merge insertions.");
                return ChangeInformationType.Failed;
            }

            // Alle Flächen ermittelt, die eine dieser Kanten schneiden
            var surfacesToRemove = new HashSet<Surface>();
            // Every surface that contains an inner edge is scheduled for removal; the HashSet
            // keeps a surface that shares several such edges from being listed twice.
            foreach (var edge in envelopeEdges)
            {
                foreach (var surface in _construction.RootGrid.Elements.OfType<Surface>())
                {
                    if (surface.Edges.Contains(edge))
                    {
                        surfacesToRemove.Add(surface);
                    }
                }
            }

            // Neue Fläche einfügen, Elemente löschen
            var newElement = _construction.NewInsertion(edgeContour, _sashType, _insertions[0].GetFilling());
            // Each contour edge side that referenced a surface about to be removed is switched to
            // the new insertion. Sides belonging to surfaces outside the merge keep their
            // reference.
            foreach (var oldEdge in edgeContour)
            {
                if (oldEdge.SurfaceSide1 is not null && surfacesToRemove.Contains(oldEdge.SurfaceSide1))
                    oldEdge.SetSurfaceSide1(newElement);

                if (oldEdge.SurfaceSide2 is not null && surfacesToRemove.Contains(oldEdge.SurfaceSide2))
                    oldEdge.SetSurfaceSide2(newElement);
            }

            // Alte Flächen radieren
            foreach (var surfaceToRemove in surfacesToRemove)
            {
                _construction.Remove(surfaceToRemove);
            }

            // Alte Kanten radieren
            foreach (var edgeToRemove in envelopeEdges)
            {
                _construction.Remove(edgeToRemove);
            }

            var preselectionWorkload = PreselectionWorkloadFactory.CreateInstance(_construction, false);
            // Contour edge identifiers are the start items, so preselection begins at the merged
            // outline.
            preselectionWorkload.StartItems.AddRange(edgeContour.Select(edge => edge.UniqueIdentifier));
            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkload.Create()).Merge();

            var constructionCommandHelper = new ConstructionCommandHelper(_construction);
            // A failed preselection discards the whole merge, including the removals above.
            if (!constructionCommandHelper.ExecutePreselection(preselectionConfigurations))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to merge insertions.");
                return ChangeInformationType.Failed;
            }

            // Only the bounding edges and the new insertion are reported as changed; removed
            // surfaces and edges get no ChangedElement notice here.
            var changedElements = new HashSet<IReadableGridElement>();
            changedElements.UnionWith(boundingEdges);
            changedElements.Add(newElement);
            _construction.Size.ValidateConstraints();

            foreach (var element in changedElements)
            {
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedElement, element));
            }
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }

    /// <summary>
    /// A vertical edge is bounding if a node lies on the X border, and a horizontal edge if a node
    /// lies on the Y border. Any other alignment throws ArgumentOutOfRangeException, which leaves
    /// Execute from inside the transaction scope.
    /// </summary>
    private static bool IsBoundingEdge(Edge edge, PointBounds nodeBounds)
    {
        return AlignmentUtils.GetAlignment(edge) switch
        {
            Alignment.Vertical => edge.GetNodes().Any(node => nodeBounds.IsOnBorderX(node.X)),
            Alignment.Horizontal => edge.GetNodes().Any(node => nodeBounds.IsOnBorderY(node.Y)),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
