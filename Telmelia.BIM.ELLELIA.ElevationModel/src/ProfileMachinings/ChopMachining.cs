/*
 * Machining defined by a single chop distance, which must be strictly positive or the constructor
 * throws ArgumentOutOfRangeException.
 */
using System;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings
{
    public sealed class ChopMachining : IProfileMachining
    {
        public ChopMachining(float chopDistance)
        {
            if (chopDistance <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(chopDistance));
            }

            ChopDistance = chopDistance;
        }

        public float ChopDistance { get; }
    }
}
