/*
 * Machining defined only by a cut plane, which is stored as given without validation or
 * normalization.
 */
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings
{
    public sealed class MiterMachining : IProfileMachining
    {
        public MiterMachining(Plane cutPlane)
        {
            CutPlane = cutPlane;
        }

        public Plane CutPlane { get; }
    }
}
