using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// Defines a tesselator for a profile array
    /// </summary>
    public interface IProfileTesselator : ITesselator
    {
        /// <summary>
        /// Checks if this provider supports profiles in the given payload
        /// </summary>
        public bool Supports(NodePayload data, LogiKalSimplificationLevel lod, ProfileTesselationSettings profileTesselationSettings);

        /// <summary>
        /// Tesselate profiles for the plugin system
        /// </summary>
        public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level, ProfileTesselationSettings profileTesselationSettings);
    }
}
