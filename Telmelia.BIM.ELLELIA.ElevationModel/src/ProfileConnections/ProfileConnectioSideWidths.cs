/*
 * Immutable holder that pairs one shared axis value with a table of float ranges keyed by section
 * perspective. A null table throws; any axis value is accepted, and the table reference is kept as
 * given.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections
{
    public sealed class ProfileConnectioSideWidths
    {
        public ProfileConnectioSideWidths(float sharedAxis, IReadOnlyDictionary<SectionPerspective, Range<float>> ranges)
        {
            SharedAxis = sharedAxis;
            Ranges = ranges ?? throw new ArgumentNullException(nameof(ranges));
        }

        public float SharedAxis { get; }

        public IReadOnlyDictionary<SectionPerspective, Range<float>> Ranges { get; }
    }
}
