/*
 * Notch machining that holds a distance and the section perspective it belongs to. Zero or
 * negative distances throw ArgumentOutOfRangeException, while any perspective value is accepted.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings
{
    public sealed class NotchMachining : IProfileMachining
    {
        public NotchMachining(float notchDistance, SectionPerspective sectionPerspective)
        {
            if (notchDistance <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(notchDistance));
            }

            NotchDistance = notchDistance;
            SectionPerspective = sectionPerspective;
        }

        public float NotchDistance { get; }

        public SectionPerspective SectionPerspective { get; }
    }
}
