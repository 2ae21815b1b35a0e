/*
 * Describes one side of a profile connection by two side bytes and a table of side widths per
 * profile usage type. It can merge the side and top ranges of one usage type into a single
 * enclosing range.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections
{
    public sealed class ProfileConnectionSide
    {
        private readonly IReadOnlyDictionary<ProfileUsageType, ProfileConnectioSideWidths> _sideWidths;

        public ProfileConnectionSide(
            byte relatedInstanceSide,
            byte unrelatedInstanceSide,
            IReadOnlyDictionary<ProfileUsageType, ProfileConnectioSideWidths> sideWidths)
        {
            RelatedInstanceSide = relatedInstanceSide;
            UnrelatedInstanceSide = unrelatedInstanceSide;
            _sideWidths = sideWidths ?? throw new ArgumentNullException(nameof(sideWidths));
        }

        /// <summary>
        /// Plain dictionary lookup, so a usage type with no entry throws KeyNotFoundException.
        /// </summary>
        public ProfileConnectioSideWidths this[ProfileUsageType profileUsageType]
        {
            get => _sideWidths[profileUsageType];
        }

        public byte RelatedInstanceSide { get; }

        public byte UnrelatedInstanceSide { get; }

        /// <summary>
        /// Takes the smaller minimum and the larger maximum of the Side and Top ranges; e.g. Side
        /// [2,5] and Top [1,4] give [1,5]. Both perspectives must be present in Ranges, or the
        /// lookup throws.
        /// </summary>
        public Range<float> GetCombinedRange(ProfileUsageType profileUsageType)
        {
            var connectionSideWidths = this[profileUsageType];

            return new Range<float>(
                Math.Min(
                    connectionSideWidths.Ranges[SectionPerspective.Side].Minimum,
                    connectionSideWidths.Ranges[SectionPerspective.Top].Minimum),
                Math.Max(
                    connectionSideWidths.Ranges[SectionPerspective.Side].Maximum,
                    connectionSideWidths.Ranges[SectionPerspective.Top].Maximum));
        }
    }
}
