using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// Contract for turning a node payload into a tessellation at a given level of detail. Call
    /// Supports first; Tesselate is only meaningful for payloads and levels it accepts.
    /// </summary>
    public interface ITesselator
    {
        /// <summary>
        /// Checks if the provider supports the given payload and LOD.
        /// </summary>
        /// <param name="data">Payload</param>
        /// <param name="lod">Requested LOD</param>
        /// <returns>Supported true/false</returns>
        public bool Supports(NodePayload data, LogiKalSimplificationLevel lod);

        /// <summary>
        /// Tesselate the payload into a PayloadTessellation.
        /// </summary>
        /// <param name="data">Payload</param>
        /// <param name="level">Level of detail</param>
        public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level);
    }
}
