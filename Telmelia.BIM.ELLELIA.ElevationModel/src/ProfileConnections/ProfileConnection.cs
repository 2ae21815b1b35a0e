/*
 * Immutable record of one profile connection: a location snapshot, a 2D direction and the
 * machinings applied at that point. Only the machining list is null-checked, and it is stored
 * without copying, so later changes by its owner show through.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections
{
    public sealed class ProfileConnection
    {
        public ProfileConnection(LocationSnapshot location, Vector2 direction, IReadOnlyList<IProfileMachining> machinings)
        {
            Location = location;
            Direction = direction;
            Machinings = machinings ?? throw new ArgumentNullException(nameof(machinings));
        }

        public LocationSnapshot Location { get; }

        public Vector2 Direction { get; }

        public IReadOnlyList<IProfileMachining> Machinings { get; }
    }
}
