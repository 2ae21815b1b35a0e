using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide
{
    /// <summary>
    /// Provides and stores all lift and slide variant dependent on the suite structure.
    /// Generated variants provide different filling dependent states.
    /// </summary>
    public sealed class LiftAndSlideVariantFilter
    {
        private readonly Construction _construction;
        private readonly IReadOnlyList<FillingAssignment> _fillingAssignments;
        private readonly IReadOnlyList<LiftAndSlideVariantGroup> _liftAndSlideVariantGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiftAndSlideVariantFilter"/> class.
        /// </summary>
        /// <param name="systemContainer">The system container.</param>
        /// <param name="construction">The construction.</param>
        public LiftAndSlideVariantFilter(SystemContainer systemContainer, Construction construction)
        {
            if (systemContainer is null)
            {
                throw new ArgumentNullException(nameof(systemContainer));
            }

            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            // The filling assignments and the variant groups are fixed when the filter is created;
            // later changes to the suite are not seen.
            _fillingAssignments = systemContainer.Suite.Item.FillingAssignments;

            var factory = new LiftAndSlideVariantFactory(systemContainer);
            _liftAndSlideVariantGroups = factory.Generate(out _, out _);
        }

        /// <summary>
        /// Tries to get the best lift and slide variant depending on the experience of the system creator.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="variant">The variant.</param>
        /// <param name="variantGroup">The variant group.</param>
        /// <returns>
        /// If a best choice could be made.
        /// </returns>
        public bool TryGetBestLiftAndSlideVariant(LiftAndSlideType type, out LiftAndSlideVariant variant, out LiftAndSlideVariantGroup variantGroup)
        {
            variant = null;
            variantGroup = null;

            // The neighbouring element's filling, if any, steers the choice so adjacent elements
            // keep matching infill; otherwise the suite's default infill preference is used.
            FillingAssignment? fillingOfPredecessorElement = _construction.ElevationGridPayload?.FillingAssignment;
            var closestFillingAssignmentFinder = new FillingPreferenceEstimator(_fillingAssignments);

            // Preference regarding available fillings is happening here
            FillingAssignment preferredFillingAssignment = fillingOfPredecessorElement is not null
                ? closestFillingAssignmentFinder.GetClosest(fillingOfPredecessorElement, FillingType.Infill)
                : closestFillingAssignmentFinder.GetPreferred(FillingType.Infill);

            // Groups are ordered by configuration id, so both the preferred pick and the fallback
            // are deterministic.
            List<LiftAndSlideVariantGroup> variantsOfTypeSorted = _liftAndSlideVariantGroups
                .Where(group => group.Type == type)
                .OrderBy(group => group.LiftAndSlideConfiguration.Id)
                .ToList();

            if (variantsOfTypeSorted.Count == 0)
            {
                return false;
            }

            // The first group, in configuration order, holding a variant with the preferred
            // filling wins.
            foreach (LiftAndSlideVariantGroup? group in variantsOfTypeSorted)
            {
                variant = group.LiftAndSlideVariants
                    .FirstOrDefault(currentVariant => currentVariant.FillingAssignment.Equals(preferredFillingAssignment));

                if (variant is not null)
                {
                    variantGroup = group;
                    return true;
                }
            }

            // With no preferred filling anywhere, the first variant of the first group is used;
            // the factory never emits empty groups, so this index exists.
            variantGroup = variantsOfTypeSorted[0];
            variant = variantGroup.LiftAndSlideVariants[0];
            return true;
        }
    }
}
