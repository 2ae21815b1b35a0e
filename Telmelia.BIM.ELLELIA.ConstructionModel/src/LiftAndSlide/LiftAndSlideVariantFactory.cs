/*
 * Builds, for each lift-and-slide configuration of the suite and each sliding type its used sash
 * types allow, a group of preselection layouts that differ only in their filling assignment.
 * Generate runs these loops and, for each filling assignment, calls
 * TryToGenerateAllLiftAndSlideVariants. That method seeds a vertical start item, then GenerateTree
 * and Iterate grow a tree with one level per rail assignment. GetNextSectionSegments supplies each
 * level's candidate segments, and GetPossibleSections filters the suite's sections by rail, base
 * profile and configuration. The first path of full length is converted into a 2D container, and
 * all steps read the suite through the shared system container.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide
{
    /// <summary>
    /// Factory class to generate <see cref="LiftAndSlideVariant"/>s.
    /// </summary>
    public sealed class LiftAndSlideVariantFactory
    {
        /// <summary>
        /// Source of the suite data (sash types, configurations, filling assignments, sections); it
        /// is only read after construction.
        /// </summary>
        private readonly SystemContainer _systemContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiftAndSlideVariantFactory"/> class.
        /// </summary>
        /// <param name="systemContainer">SystemContainer object with the database-access.</param>
        public LiftAndSlideVariantFactory(SystemContainer systemContainer)
        {
            // Rejects null up front, since every method dereferences the container's suite without
            // further checks.
            _systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        }

        /// <summary>
        /// Generates all lift and slide variants of suites.
        /// </summary>
        public IReadOnlyList<LiftAndSlideVariantGroup> Generate(
            out bool supportsLiftAndSlide,
            out bool supportsSlide)
        {
            // Both flags start false and can only be switched on by the loop below, so a suite
            // with no used sash types reports neither kind as supported.
            supportsLiftAndSlide = false;
            supportsSlide = false;

            foreach (SashType usedSashtype in _systemContainer.Suite.Item.UsedSashTypes.Values
                                                              .SelectMany(usedSashtypes => usedSashtypes))
            {
                // The compound OR keeps a flag true once any single sash type across all groups of
                // used sash types qualifies.
                supportsLiftAndSlide |= usedSashtype.IsLiftAndSlide();
                supportsSlide |= usedSashtype.IsSlide();
            }

            // Materialized once because the lazy iterator would otherwise be re-run for every
            // configuration in the outer loop.
            List<LiftAndSlideType> possibleLiftAndSlideTypes = GetLiftAndSlideTypes(supportsLiftAndSlide, supportsSlide).ToList();
            var elevationIdentifierFactory = new ElevationIdentifierFactory();

            var liftAndSlideVariantsByType = new List<LiftAndSlideVariantGroup>();

            foreach (LiftAndSlideConfiguration liftAndSlideConfiguration in _systemContainer.Suite.Item.LiftAndSlideConfigurations)
            {
                foreach (LiftAndSlideType liftAndSlideType in possibleLiftAndSlideTypes)
                {
                    // Collects, for this configuration and type pair, one variant per filling
                    // assignment that could be built.
                    var current = new List<LiftAndSlideVariant>();
                    // Stays null until the first successful filling assignment, and is then
                    // compared against each later success.
                    Guid? overallUniqueIdentifier = null;

                    foreach (FillingAssignment fillingAssignment in _systemContainer.Suite.Item.FillingAssignments)
                    {
                        if (TryToGenerateAllLiftAndSlideVariants(
                            liftAndSlideConfiguration,
                            liftAndSlideType,
                            fillingAssignment,
                            out Container2d<PreselectionItem> preselectionContainer))
                        {
                            // The identifier that includes the filling tells the group's variants
                            // apart; the one without the filling is meant to be the same for the
                            // whole group.
                            Guid elevationIdentifier = elevationIdentifierFactory.GenerateIdentifierOfElevation(preselectionContainer, includeFilling: true);
                            Guid overallIdentifier = elevationIdentifierFactory.GenerateIdentifierOfElevation(preselectionContainer, includeFilling: false);
                            var liftAndSlideVariant = new LiftAndSlideVariant(elevationIdentifier, fillingAssignment, preselectionContainer);

                            // If two filling assignments produce layouts that differ in more than
                            // the filling, the group would be inconsistent, so generation stops
                            // with an exception.
                            if (overallUniqueIdentifier is not null && overallUniqueIdentifier != overallIdentifier)
                            {
                                throw new Exception($"The variant differs beyond the fillingAssignment.");
                            }

                            overallUniqueIdentifier = overallIdentifier;
                            current.Add(liftAndSlideVariant);
                        }
                    }

                    // Both checks go together: the identifier is set exactly when a variant is
                    // added, so a pair with no buildable filling assignment yields no group.
                    if (current.Count == 0 || overallUniqueIdentifier is null)
                    {
                        continue;
                    }

                    var variantGroup = new LiftAndSlideVariantGroup(
                        overallUniqueIdentifier.Value,
                        liftAndSlideType,
                        liftAndSlideConfiguration,
                        current);

                    liftAndSlideVariantsByType.Add(variantGroup);
                }
            }

            return liftAndSlideVariantsByType;
        }

        /// <summary>
        /// Returns false when the type has no rail assignments or no start section matches.
        /// Otherwise it tries the start sections in order and stops at the first one whose tree has
        /// a path covering every rail assignment.
        /// </summary>
        private bool TryToGenerateAllLiftAndSlideVariants(
            LiftAndSlideConfiguration liftAndSlideConfiguration,
            LiftAndSlideType liftAndSlideType,
            FillingAssignment fillingAssignment,
            out Container2d<PreselectionItem> preselectionContainer)
        {
            // Stays default unless a full path is converted, and the final null check turns that
            // into the return value.
            preselectionContainer = default;

            IReadOnlyList<LiftAndSlideRailAssignment> railAssignments = LiftAndSlideRailAssignment.CreateOrdered(liftAndSlideType);
            if (railAssignments.Count == 0)
            {
                return false;
            }

            DatabaseSashType firstSashType = railAssignments[0].SashType.AsDataBaseType();
            int firstRail = railAssignments[0].Rail;

            // The start item is a vertical section between a fixed glass side on rail 0 and the
            // first sash's infill side on its rail, with no base-profile restriction.
            IReadOnlyList<SectionInstance> possibleSections = GetPossibleSections(
                liftAndSlideConfiguration,
                DatabaseSashType.Fixed,
                firstSashType,
                FillingType.Glass,
                FillingType.Infill,
                railSide1: 0,
                firstRail,
                fillingAssignment,
                Alignment.Vertical);

            if (possibleSections.Count == 0)
            {
                return false;
            }

            // The start segment plus one segment per rail assignment; for example, two rail
            // assignments need paths of exactly three segments.
            int amountOfSegmentsForLiftAndSlideType = railAssignments.Count + 1;
            foreach (SectionInstance possibleSection in possibleSections)
            {
                // Placed at grid point (0,1), the column left of the first segment that
                // GetNextSectionSegments puts at x = 2.
                var fakeSide = new PreselectionSide(DatabaseSashType.Fixed, FillingType.Glass, 0);
                var side1 = new PreselectionSide(firstSashType, FillingType.Infill, firstRail);

                var preselectionItem = new PreselectionItem(
                    Guid.NewGuid(),
                    new Point(0, 1),
                    alignment: Alignment.Vertical,
                    fakeSide,
                    side1,
                    possibleSection);

                // No horizontal items, so the first Iterate call reads null base profiles and does
                // not restrict the profiles of the first horizontal sections.
                var startSegment = new LiftAndSlideSegment(
                    horizontalSide1PreselectionItem: null,
                    horizontalSide2PreselectionItem: null,
                    preselectionItem);

                // Shorter paths, where a branch found no matching next segment, are dropped by the
                // length filter.
                List<IReadOnlyList<LiftAndSlideSegment>> filteredVariants = GenerateTree(liftAndSlideConfiguration, startSegment, railAssignments, fillingAssignment)
                    .CollectPathsDataRecursive()
                    .Where(variant => variant.Count == amountOfSegmentsForLiftAndSlideType)
                    .ToList();

                // Only the first full-length path is used, and the break skips the remaining start
                // sections.
                if (filteredVariants.Count != 0)
                {
                    preselectionContainer = PreselectionContainerConverter.ConvertLiftAndSlideVariant(filteredVariants[0]);
                    break;
                }
            }

            return preselectionContainer is not null;
        }

        /// <summary>
        /// Wraps the start segment in the root node and fills the tree from rail assignment index
        /// 0.
        /// </summary>
        private TreeNode<LiftAndSlideSegment> GenerateTree(
            LiftAndSlideConfiguration liftAndSlideConfiguration,
            LiftAndSlideSegment startSegment,
            IReadOnlyList<LiftAndSlideRailAssignment> liftAndSlideInsertionInformation,
            FillingAssignment fillingAssignment)
        {
            var rootNode = new TreeNode<LiftAndSlideSegment>(startSegment);
            Iterate(liftAndSlideConfiguration, liftAndSlideInsertionInformation, rootNode, 0, fillingAssignment);

            return rootNode;
        }

        /// <summary>
        /// Adds, as children of the given node, every segment that can follow it for rail
        /// assignment currentInsertion. It then recurses with the next index unless this is the
        /// last assignment. Side 1 is always the current assignment's sash with infill. Side 2 is
        /// the next assignment's sash with infill, or fixed glass on rail 0 after the last one.
        /// </summary>
        private void Iterate(
            LiftAndSlideConfiguration liftAndSlideConfiguration,
            IReadOnlyList<LiftAndSlideRailAssignment> liftAndSlideInsertionInformation,
            TreeNode<LiftAndSlideSegment> currentLiftAndSlideVariantNode,
            int currentInsertion,
            FillingAssignment fillingAssignment)
        {
            DatabaseSashType sashTypeSide1 = liftAndSlideInsertionInformation[currentInsertion].SashType.AsDataBaseType();
            FillingType fillingSide1 = FillingType.Infill;
            int railSide1 = liftAndSlideInsertionInformation[currentInsertion].Rail;

            // For example, with three rail assignments, indices 0 and 1 look ahead to the next
            // sash and index 2 closes against fixed glass.
            bool isLastInsertion = liftAndSlideInsertionInformation.Count == currentInsertion + 1;
            DatabaseSashType sashTypeSide2 = isLastInsertion
                ? DatabaseSashType.Fixed
                : liftAndSlideInsertionInformation[currentInsertion + 1].SashType.AsDataBaseType();

            FillingType fillingSide2 = isLastInsertion
                ? FillingType.Glass
                : FillingType.Infill;

            int railSide2 = isLastInsertion
                ? 0
                : liftAndSlideInsertionInformation[currentInsertion + 1].Rail;

            // Profiles of the parent segment's horizontal items; GetNextSectionSegments restricts
            // the child's horizontal sections to the same profiles, and null (at the root) leaves
            // them unrestricted.
            int? baseProfileSide1 = currentLiftAndSlideVariantNode.Data
                .HorizontalSide1PreselectionItem?.Section.Section.Profile;

            int? baseProfileSide2 = currentLiftAndSlideVariantNode.Data
                .HorizontalSide2PreselectionItem?.Section.Section.Profile;

            IReadOnlyList<LiftAndSlideSegment> nextSectionCombinations = GetNextSectionSegments(
                liftAndSlideConfiguration,
                currentInsertion,
                currentLiftAndSlideVariantNode.Data.VerticalPreselectionItem.Section,
                fillingAssignment,
                sashTypeSide1,
                fillingSide1,
                railSide1,
                sashTypeSide2,
                fillingSide2,
                railSide2,
                baseProfileSide1,
                baseProfileSide2);

            foreach (LiftAndSlideSegment liftAndSlideSegment in nextSectionCombinations)
            {
                currentLiftAndSlideVariantNode.AddChild(liftAndSlideSegment);
            }

            // The last assignment's candidates stay as leaves, so the next line is never indexed
            // past the end.
            if (isLastInsertion)
            {
                return;
            }

            // Each enumerated node is grown for the next rail assignment with the same
            // configuration and filling assignment.
            foreach (TreeNode<LiftAndSlideSegment> node in currentLiftAndSlideVariantNode)
            {
                Iterate(liftAndSlideConfiguration, liftAndSlideInsertionInformation, node, currentInsertion + 1, fillingAssignment);
            }
        }

        /// <summary>
        /// Finds vertical sections for the new column, then for each one finds the horizontal
        /// sections that close its glass and infill sides. It emits one segment for every pairing
        /// of the two horizontal candidate lists. Grid positions follow from the index: x =
        /// (currentInsertion + 1) * 2, so index 0 places the horizontals at column 1, rows 0 and 2,
        /// and the vertical at (2,1).
        /// </summary>
        private IReadOnlyList<LiftAndSlideSegment> GetNextSectionSegments(
            LiftAndSlideConfiguration liftAndSlideConfiguration,
            int currentInsertion,
            SectionInstance previousVerticalSection,
            FillingAssignment fillingAssignment,
            DatabaseSashType sashTypeSide1,
            FillingType fillingSide1,
            int railSide1,
            DatabaseSashType sashTypeSide2,
            FillingType fillingSide2,
            int railSide2,
            int? baseProfileSide1,
            int? baseProfileSide2)
        {
            IReadOnlyList<SectionInstance> sideSections = GetPossibleSections(
                liftAndSlideConfiguration,
                sashTypeSide1,
                sashTypeSide2,
                fillingSide1,
                fillingSide2,
                railSide1,
                railSide2,
                fillingAssignment,
                Alignment.Vertical);

            // Without a vertical section, no segment exists and the calling node becomes a dead
            // end.
            if (sideSections.Count == 0)
            {
                return new List<LiftAndSlideSegment>();
            }

            var liftAndSlideSegments = new List<LiftAndSlideSegment>();

            foreach (SectionInstance sideSection in sideSections)
            {
                // Horizontal sections with the sash's infill on side 1 and fixed glass on rail 0
                // on side 2, restricted to the parent's side-1 horizontal profile.
                IReadOnlyList<SectionInstance> possibleVariantSideFillingGlassSections = GetPossibleSections(
                    liftAndSlideConfiguration,
                    sashTypeSide1,
                    DatabaseSashType.Fixed,
                    FillingType.Infill,
                    FillingType.Glass,
                    railSide1,
                    railSide2: 0,
                    fillingAssignment,
                    Alignment.Horizontal,
                    baseProfileSide1);

                // The mirrored pairing, with glass on side 1 and the sash's infill on side 2,
                // restricted to the parent's side-2 horizontal profile.
                IReadOnlyList<SectionInstance> possibleVariantSideFillingInfillSections = GetPossibleSections(
                    liftAndSlideConfiguration,
                    DatabaseSashType.Fixed,
                    sashTypeSide1,
                    FillingType.Glass,
                    FillingType.Infill,
                    railSide1: 0,
                    railSide2: railSide1,
                    fillingAssignment,
                    Alignment.Horizontal,
                    baseProfileSide2);

                var possibleVariantSideFillingGlassSectionsWithMatchingPreviousSection = new List<SectionInstance>();

                foreach (SectionInstance possibleVariantSideFillingGlassSection in possibleVariantSideFillingGlassSections)
                {
                    // A glass horizontal is kept only if its side 1 relates to the previous
                    // vertical with that vertical's mirroring and to the new vertical with the
                    // opposite mirroring, so it fits between both columns.
                    if (!possibleVariantSideFillingGlassSection.Side1.RelationTo(previousVerticalSection.Section.Id, previousVerticalSection.IsInstanceMirrored) ||
                        !possibleVariantSideFillingGlassSection.Side1.RelationTo(sideSection.Section.Id, !previousVerticalSection.IsInstanceMirrored))
                    {
                        continue;
                    }

                    possibleVariantSideFillingGlassSectionsWithMatchingPreviousSection.Add(possibleVariantSideFillingGlassSection);
                }

                var possibleVariantSideFillingInfillSectionsWithMatchingPreviousSection = new List<SectionInstance>();
                foreach (SectionInstance possibleVariantSideFillingInfillSection in possibleVariantSideFillingInfillSections)
                {
                    // The same two-sided check, applied to side 2 of the infill horizontals.
                    if (!possibleVariantSideFillingInfillSection.Side2.RelationTo(previousVerticalSection.Section.Id, previousVerticalSection.IsInstanceMirrored) ||
                        !possibleVariantSideFillingInfillSection.Side2.RelationTo(sideSection.Section.Id, !previousVerticalSection.IsInstanceMirrored))
                    {
                        continue;
                    }

                    possibleVariantSideFillingInfillSectionsWithMatchingPreviousSection.Add(possibleVariantSideFillingInfillSection);
                }

                // A vertical section is dropped unless both horizontal sides have at least one
                // fitting section.
                if (possibleVariantSideFillingInfillSectionsWithMatchingPreviousSection.Count == 0 ||
                    possibleVariantSideFillingGlassSectionsWithMatchingPreviousSection.Count == 0)
                {
                    continue;
                }

                // Cross product: for example, two matching infill sections and three matching
                // glass sections give six segments for this vertical.
                foreach (SectionInstance possibleVariantSideFillingInfillSection in possibleVariantSideFillingInfillSectionsWithMatchingPreviousSection)
                {
                    foreach (SectionInstance possibleVariantSideFillingGlassSection in possibleVariantSideFillingGlassSectionsWithMatchingPreviousSection)
                    {
                        int x = (currentInsertion + 1) * 2;
                        var horizontalSide1Item = new PreselectionItem(Guid.NewGuid(), new Point(x - 1, 0), Alignment.Horizontal, new PreselectionSide(sashTypeSide1, FillingType.Infill, railSide1), new PreselectionSide(DatabaseSashType.Fixed, FillingType.Glass, 0), possibleVariantSideFillingGlassSection);
                        var horizontalSide2Item = new PreselectionItem(Guid.NewGuid(), new Point(x - 1, 2), Alignment.Horizontal, new PreselectionSide(DatabaseSashType.Fixed, FillingType.Glass, 0), new PreselectionSide(sashTypeSide1, FillingType.Infill, railSide1), possibleVariantSideFillingInfillSection);
                        var verticalItem = new PreselectionItem(Guid.NewGuid(), new Point(x, 1), Alignment.Vertical, new PreselectionSide(sashTypeSide1, fillingSide1, railSide1), new PreselectionSide(sashTypeSide2, fillingSide2, railSide2), sideSection);

                        liftAndSlideSegments.Add(new LiftAndSlideSegment(horizontalSide1Item, horizontalSide2Item, verticalItem));
                    }
                }
            }

            return liftAndSlideSegments;
        }

        /// <summary>
        /// Lazily yields each LiftAndSlideType except None whose sliding type the suite supports. A
        /// type whose sliding type matches neither case is skipped.
        /// </summary>
        private static IEnumerable<LiftAndSlideType> GetLiftAndSlideTypes(bool supportLiftAndSlide, bool supportSlide)
        {
            foreach (LiftAndSlideType liftAndSlideType in Enum.GetValues(typeof(LiftAndSlideType))
                .OfType<LiftAndSlideType>()
                .Distinct() // the enum carries other names for the same layouts
                .Where(type => type != LiftAndSlideType.None))
            {
                // Lift-and-slide types need supportLiftAndSlide, plain slide types need
                // supportSlide.
                switch (liftAndSlideType.GetSlidingType())
                {
                    case SlidingType.LiftAndSlideType:
                        if (supportLiftAndSlide)
                        {
                            yield return liftAndSlideType;
                        }

                        break;

                    case SlidingType.SlideType:
                        if (supportSlide)
                        {
                            yield return liftAndSlideType;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Queries the suite's sections for the given alignment, sash types, fillings and filling
        /// assignment, and flattens the grouped result. It keeps a section only if its profile
        /// matches baseprofileId (when one is given), its side rails equal railSide1 and railSide2
        /// in that order, and its id belongs to the configuration.
        /// </summary>
        private IReadOnlyList<SectionInstance> GetPossibleSections(
            LiftAndSlideConfiguration liftAndSlideConfiguration,
            DatabaseSashType sashTypeSide1,
            DatabaseSashType sashTypeSide2,
            FillingType fillingSide1,
            FillingType fillingSide2,
            int railSide1,
            int railSide2,
            FillingAssignment fillingAssignment,
            Alignment alignment,
            int? baseprofileId = null)
        {
            IEnumerable<SectionInstance> possibleSections = _systemContainer.Suite.Item
                .GetSections(alignment, sashTypeSide1, sashTypeSide2, fillingSide1, fillingSide2, fillingAssignment)
                .SelectMany(profile => profile.Value);

            // A null baseprofileId lets every section pass the first filter; the rail check is
            // order-sensitive, so swapping the sides needs swapped rails as well.
            return possibleSections
                .Where(section => !baseprofileId.HasValue || section.Section.Profile == baseprofileId)
                .Where(section => section.Side1.Rail == railSide1 && section.Side2.Rail == railSide2)
                .Where(section => liftAndSlideConfiguration.SectionIds.Contains(section.Section.Id))
                .ToList();
        }
    }
}
