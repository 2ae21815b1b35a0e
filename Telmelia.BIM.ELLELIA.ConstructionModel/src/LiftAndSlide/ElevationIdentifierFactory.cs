using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Algorithms;
using System;
using System.Text;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide
{
    /// <summary>
    /// Helper class to generate unique (lift and side) element identifiers.
    /// </summary>
    public sealed class ElevationIdentifierFactory
    {
        /// <summary>
        /// Generates a unique identifier for a given container.
        /// The container is hashed and can not contain CalculationSectionInstances, since they have no UniqueIds.
        /// </summary>
        /// <param name="preselectionContainer">Preselection container to generate a hash for.</param>
        /// <returns>Unique id of the container.</returns>
        public Guid GenerateIdentifierOfElevation(Container2d<PreselectionItem> preselectionContainer, bool includeFilling)
        {
            if (preselectionContainer == null)
            {
                throw new ArgumentNullException(nameof(preselectionContainer));
            }

            // Empty cells (null item or null section) map to Guid.Empty, so they keep their
            // position and the arrangement still affects the hash.
            var uniqueIdsInContainer = preselectionContainer.Select((int row, int column, PreselectionItem item) =>
            {
                return item?.Section == null ? Guid.Empty : GenerateNameBasedIdentifier(item.Section, includeFilling);
            });

            var stringBuilder = new StringBuilder();
            foreach (var singleId in uniqueIdsInContainer)
            {
                // Each Guid appends 36 characters with no separator, so three cells give a
                // 108-character string. The result depends on the order Select yields cells.
                stringBuilder.Append(singleId);
            }
            var uniqueString = stringBuilder.ToString();
            // Name-based, so the same layout always produces the same identifier.
            return NameBasedGuidFactory.Create(NameBasedGuidFactory.UrlNamespace, uniqueString);
        }

        /// <summary>
        /// Creates a based unique identifier for a given SectionInstance.
        /// </summary>
        /// <param name="sectionInstance">The SectionInstance to get hashed.</param>
        /// <returns>Unique id of the SectionInstance</returns>
        private static Guid GenerateNameBasedIdentifier(SectionInstance sectionInstance, bool createUniqueIds)
        {
            // Field order, labels and punctuation are all part of the hashed name. Changing any of
            // them changes every identifier.
            var stringBuilder = new StringBuilder();
            stringBuilder.Append('(');
            // Fillings are included only when createUniqueIds is set. Without it, sections that
            // differ only in filling share an identifier. A missing filling hashes as -1.
            if (createUniqueIds)
            {
                stringBuilder.Append($"FS1: {(sectionInstance.Side1.Filling?.Id ?? -1)}");
            }
            stringBuilder.Append(", RS1: " + (sectionInstance.Side1.Rail.ToString()));
            // The sash type is hashed as its numeric value, so renumbering the enum changes
            // identifiers.
            stringBuilder.Append(", SS1: " + ((int)sectionInstance.Side1.Sashtype).ToString());
            stringBuilder.Append(", PS1: " + (sectionInstance.Side1.Profile.ToString()));
            stringBuilder.Append(", PS0: " + (sectionInstance.Section.Profile.ToString()));
            stringBuilder.Append(", PS2: " + (sectionInstance.Side2.Profile.ToString()));
            stringBuilder.Append(", SS2: " + ((int)sectionInstance.Side2.Sashtype).ToString());
            stringBuilder.Append(", RS2: " + (sectionInstance.Side2.Rail.ToString()));
            if (createUniqueIds)
            {
                stringBuilder.Append($"FS2: {(sectionInstance.Side2.Filling?.Id ?? -1)}");
            }
            stringBuilder.Append(')');
            var uniqueString = stringBuilder.ToString();
            return NameBasedGuidFactory.Create(NameBasedGuidFactory.UrlNamespace, uniqueString);
        }
    }
}
