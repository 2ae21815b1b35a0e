/*
 * Edits the elevation grid of one Construction through its transaction handler; every instance
 * method calls RequirePending first, so each must run inside a pending transaction. CreateGrid
 * replaces the whole construction with a rows-by-columns grid of insertions. GetCenterEdges finds
 * one shared landscape edge for each pair of selected insertions. TryRemoveDoubleCasement takes
 * such edges, gives the insertions on both sides the default sash type, and then uses
 * TryApplyBestSectionBy to swap each edge to a matching frame section. ExecutePreselection runs
 * the configurators through a validator and, if the result changed, applies the workload back to
 * the construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands
{
    public sealed class ConstructionCommandHelper
    {
        #region Construction

        /// <summary>
        /// Every edit goes to this construction; the constructor rejects null, so it is never null.
        /// </summary>
        readonly Construction _construction;

        #endregion Construction

        #region Constructor

        public ConstructionCommandHelper(Construction construction)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        }

        #endregion Constructor

        /// <summary>
        /// Returns true for an empty list, and otherwise only if every distinct edge gets a new
        /// section; it returns false as soon as an adjacent insertion has no possible sash profile.
        /// Insertions handled before that point keep the sash type already written to them.
        /// </summary>
        public bool TryRemoveDoubleCasement(IReadOnlyList<Edge> centerEdges)
        {
            _construction.TransactionHandler.RequirePending();

            if (centerEdges == null)
            {
                throw new ArgumentNullException(nameof(centerEdges));
            }

            // Duplicates are removed so each edge is handled and counted once in the final check.
            var edges = centerEdges.Distinct().ToList();

            if (edges.Count == 0)
            {
                return true;
            }

            var elevationGridPayload = _construction.ElevationGridPayload;
            // Glass is needed to look up the suite's default sash type, so a filling assignment
            // without glass throws.
            if (!elevationGridPayload.FillingAssignment.TryGetFilling(FillingType.Glass, out var glass))
            {
                throw new Exception("FillingAssignment contains no glass");
            }

            var containerItem = elevationGridPayload.SystemContainer.Suite;
            var defaultSashType = containerItem.Item.GetDefaultSashType(glass);
            var defaultDatabaseSashType = defaultSashType.AsDataBaseType();

            // Keys are the distinct insertions on either side of any edge, so ToDictionary never
            // sees a duplicate key; the first entry of each list is later the profile required on
            // that side.
            var possibleSashProfiles = edges.SelectMany(edge => new[] { edge.SurfaceSide1, edge.SurfaceSide2 }).Distinct().ToDictionary(insertion => insertion, insertion => insertion.PossibleSashProfiles(containerItem.Item, defaultSashType));

            var profileBarBaseProfiles = new Dictionary<Edge, int?>();
            foreach (var edge in edges)
            {
                // Edges already covered by an earlier profile bar are skipped, so each line of
                // edges is scanned once.
                if (!profileBarBaseProfiles.ContainsKey(edge))
                {
                    // Collects every edge lying in line with this edge from its start node along
                    // its alignment, and takes the frame profile of that bar reduced with
                    // UniqueOrDefault; every edge of the bar is mapped to the same value.
                    var profileBarEdges = RelationFinder.GetEdgesInLine(_construction.RootGrid, edge.StartNode, edge.GetAlignment()).ToList();
                    var baseProfile = profileBarEdges
                        .Select(edge => edge.GetPayload<SectionGridPayload>().SectionInstance)
                        .Where(sectionInstance => sectionInstance.Section.GetTypeOfProfile() == TypeOfProfile.Frame)
                        .Select(sectionInstance => sectionInstance.Section.Profile as int?)
                        .UniqueOrDefault();

                    foreach (var profileBarEdge in profileBarEdges)
                    {
                        profileBarBaseProfiles.Add(profileBarEdge, baseProfile);
                    }
                }
            }

            foreach (var possibleSashProfile in possibleSashProfiles)
            {
                // An insertion with no possible sash profile ends the method with false before any
                // section is changed.
                if (possibleSashProfile.Value.Count > 0)
                {
                    possibleSashProfile.Key.UpdatePayload((InsertionGridPayload payload) => payload with { SashType = defaultSashType });
                }
                else
                {
                    return false;
                }
            }

            // A candidate passes only if both sides carry the default sash type, keep the current
            // fillings, use the first possible sash profile of their insertion, and the section
            // itself is a frame matching the bar's profile.
            TryApplyBestSectionBy((currentEdge, possibleSection) =>
            {
                var baseProfile = profileBarBaseProfiles[currentEdge];
                // A null base profile accepts any section profile.
                var isProperProfile = baseProfile == possibleSection.Section.Profile || baseProfile == default;
                var isSashSide1Compatibility = possibleSection.Side1.Profile == possibleSashProfiles[currentEdge.SurfaceSide1][0];
                var isSashSide2Compatibility = possibleSection.Side2.Profile == possibleSashProfiles[currentEdge.SurfaceSide2][0];
                var isSectionProfile = possibleSection.Section.GetTypeOfProfile() == TypeOfProfile.Frame;
                var currentSection = currentEdge.GetSection();
                var isSashSide1 = defaultDatabaseSashType == possibleSection.Side1.Sashtype;
                var isSashSide2 = defaultDatabaseSashType == possibleSection.Side2.Sashtype;
                // Fillings are compared by reference, so the candidate must hold the very same
                // filling objects as the current section.
                var isFillingSide1 = ReferenceEquals(currentSection.Side1.Filling, possibleSection.Side1.Filling);
                var isFillingSide2 = ReferenceEquals(currentSection.Side2.Filling, possibleSection.Side2.Filling);

                return isSashSide1
                    && isSashSide2
                    && isFillingSide1
                    && isFillingSide2
                    && isProperProfile
                    && isSashSide1Compatibility
                    && isSashSide2Compatibility
                    && isSectionProfile;
            }, edges, out var changedEdges);

            // An edge whose current section already is the best match is not in changedEdges, so
            // it also makes the result false.
            return !edges.Except(changedEdges).Any();
        }

        /// <summary>
        /// For each edge, takes the suite's sections for the edge's alignment that pass the
        /// predicate, flattens the groups and picks the one rated highest relative to the current
        /// section. Returns false with an empty set for an empty list, and false at the first edge
        /// with no candidate, leaving earlier edges already replaced and listed in changedEdges.
        /// </summary>
        public bool TryApplyBestSectionBy(Func<Edge, SectionInstance, bool> predicate, IReadOnlyList<Edge> edges, out HashSet<Edge> changedEdges)
        {
            _construction.TransactionHandler.RequirePending();

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }

            changedEdges = new HashSet<Edge>();

            if (edges.Count == 0)
            {
                return false;
            }

            var suite = _construction.ElevationGridPayload.SystemContainer.Suite.Item;

            foreach (var edge in edges)
            {
                var current = edge.GetSection();
                var helper = new SectionInstanceRelationship(current);
                // The local function fixes the current edge so the two-argument predicate fits the
                // single-section filter GetSections takes.
                bool Predicate(SectionInstance section) => predicate(edge, section);
                var compatible = suite.GetSections(edge.GetAlignment(), Predicate).SelectMany(sections => sections.Value).MaxBy(helper.Rate);

                // An empty candidate set gives null here.
                if (compatible is null)
                {
                    return false;
                }

                // The payload is replaced only when the section id or the mirroring differs, so an
                // edge already holding the best section is neither rewritten nor recorded.
                if (current.Section.Id != compatible.Section.Id || current.IsInstanceMirrored != compatible.IsInstanceMirrored)
                {
                    var sectionPayload = new SectionGridPayload(compatible);
                    edge.SetPayload(sectionPayload);

                    changedEdges.Add(edge);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only when validation fails; Unchanged returns true without touching the
        /// construction.
        /// </summary>
        public bool ExecutePreselection(IReadOnlyList<Configurator> configurationGenerators)
        {
            _construction.TransactionHandler.RequirePending();

            if (configurationGenerators == null)
            {
                throw new ArgumentNullException(nameof(configurationGenerators));
            }

            var gridPayload = _construction.ElevationGridPayload;

            var preselectionValidator = new PreselectionValidator(gridPayload.SystemContainer,
                gridPayload.FillingAssignment);

            var preselectionResult = preselectionValidator.Execute(configurationGenerators, out var workload);

            switch (preselectionResult)
            {
                case PreselectionResult.Failed:
                    {
                        return false;
                    }
                case PreselectionResult.Changed:
                    {
                        // The validator's workload is converted to a preselection container and
                        // written back into the current construction.
                        var preselectionContainer = PreselectionContainerConverter.ConvertFromWorkLoad(workload);

                        PreselectionConstructionApplicator.ApplyToCurrentConstruction(_construction, preselectionContainer);

                        // A ChangedElement notification goes out for every element of the root
                        // grid, not only those the preselection altered.
                        foreach (var element in _construction.RootGrid.Elements)
                        {
                            _construction.TransactionHandler
                                .Notify(new ConstructionArgument(ConstructionNotification.ChangedElement,
                                    element));
                        }

                        return true;
                    }
                case PreselectionResult.Unchanged:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(PreselectionResult), preselectionResult, null);
            }
        }

        /// <summary>
        /// Both counts must be positive. The sash type is resolved before Clear, so a missing glass
        /// filling throws while the old construction is still intact.
        /// </summary>
        public void CreateGrid(int rows, int columns)
        {
            _construction.TransactionHandler.RequirePending();
            if (rows <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rows));
            }

            if (columns <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(columns));
            }

            var elevationGridPayload = _construction.ElevationGridPayload;
            if (!elevationGridPayload.FillingAssignment.TryGetFilling(FillingType.Glass, out var glass))
            {
                throw new Exception("FillingAssignment contains no glass");
            }
            var sashType = elevationGridPayload.SystemContainer.Suite.Item.GetDefaultSashType(glass);

            _construction.Clear();
            // Columns are passed before rows here.
            _construction.NewConstruction(columns, rows, false);

            // Horizontal edges form rows + 1 lines of columns segments, vertical edges rows
            // segments on columns + 1 lines; for rows = 2 and columns = 3 that is 3 × 3 + 2 × 4 =
            // 17 edges.
            var horizontalEdges = new Edge[rows + 1, columns];
            var verticalEdges = new Edge[rows, columns + 1];

            // The loop visits every grid node, with x as the column and y as the row; the guards
            // drop the edge that would leave the grid on the right or bottom.
            for (var rowIndex = 0; rowIndex <= rows; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex <= columns; columnIndex++)
                {
                    if (columnIndex < columns)
                    {
                        horizontalEdges[rowIndex, columnIndex] =
                            _construction.NewEdge(new Point(columnIndex, rowIndex), new Point(columnIndex + 1, rowIndex));
                    }

                    if (rowIndex < rows)
                    {
                        verticalEdges[rowIndex, columnIndex] =
                            _construction.NewEdge(new Point(columnIndex, rowIndex), new Point(columnIndex, rowIndex + 1));
                    }
                }
            }

            // The 1-based indices address the cell at (rowIndex - 1, columnIndex - 1); its edges
            // are listed as top, left, bottom, right.
            for (var rowIndex = 1; rowIndex <= rows; rowIndex++)
            {
                for (var columnIndex = 1; columnIndex <= columns; columnIndex++)
                {
                    var edges = new List<Edge>
                    {
                        horizontalEdges[rowIndex - 1, columnIndex - 1],
                        verticalEdges[rowIndex - 1, columnIndex - 1],
                        horizontalEdges[rowIndex, columnIndex - 1],
                        verticalEdges[rowIndex - 1, columnIndex],
                    };

                    var contour = new EdgeContour(edges);

                    var insertion = _construction.NewInsertion(contour, sashType, glass);

                    // A horizontal edge gets the cell with the higher row index on side 1 and the
                    // one with the lower row index on side 2; a vertical edge gets its left cell
                    // on side 1 and its right cell on side 2. Border edges get only one side.
                    edges[0].SetSurfaceSide1(insertion);
                    edges[1].SetSurfaceSide2(insertion);
                    edges[2].SetSurfaceSide2(insertion);
                    edges[3].SetSurfaceSide1(insertion);
                }
            }
        }

        /// <summary>
        /// Pairs insertions across shared landscape edges and returns one edge per pair, or an
        /// empty list when the input is empty, has an odd count or leaves any insertion unpaired.
        /// </summary>
        public static IReadOnlyList<Edge> GetCenterEdges(IReadOnlyList<Surface> insertions)
        {
            if (insertions == null)
            {
                throw new ArgumentNullException(nameof(insertions));
            }

            var insertionList = insertions.Distinct().ToList();

            if (insertionList.Count == 0)
            {
                return Array.Empty<Edge>();
            }

            // An odd number of distinct insertions can never be split into pairs.
            if (insertionList.Count % 2 > 0)
            {
                return Array.Empty<Edge>();
            }

            var result = new List<Edge>();

            // Iterates the edges of the original list in order of start X; a shared edge comes up
            // once per insertion holding it, but after its pair is removed the later visit fails
            // the Contains check.
            foreach (var edge in insertions
                .SelectMany(insertion => insertion.Edges)
                .Where(edge => edge.GetAlignment() == Alignment.Landscape)
                .OrderBy(edge => edge.StartNode.X))
            {
                if (insertionList.Contains(edge.SurfaceSide1) &&
                    insertionList.Contains(edge.SurfaceSide2))
                {
                    // The pair is accepted only if their shared-edge count equals half the
                    // landscape-edge count of each side; for two insertions with 2 landscape edges
                    // each sharing one edge, 1 == 2 / 2 on both sides.
                    var sharingSides = new[] { edge.SurfaceSide1, edge.SurfaceSide2 }.SharingEdges().Count;
                    var topSide = edge.SurfaceSide1.Edges.Count(edge => edge.GetAlignment() == Alignment.Landscape) / 2;
                    var bottomSide = edge.SurfaceSide2.Edges.Count(edge => edge.GetAlignment() == Alignment.Landscape) / 2;

                    if (sharingSides == topSide
                        && sharingSides == bottomSide)
                    {
                        // Removing both insertions keeps each one in at most one pair.
                        insertionList.Remove(edge.SurfaceSide1);
                        insertionList.Remove(edge.SurfaceSide2);
                        result.Add(edge);
                    }
                }
            }

            // Any leftover insertion makes the whole result empty rather than partial.
            if (insertionList.Count > 0)
            {
                return Array.Empty<Edge>();
            }

            return result;
        }
    }
}
