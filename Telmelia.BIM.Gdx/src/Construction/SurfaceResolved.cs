using Telmelia.BIM.Gdx.Construction.Materials;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// Represents GL entities transferred to GPU to be rendered as single blob.
    /// </summary>
    public sealed class SurfaceResolved {
        /// <summary>
        /// Material meta-data that are intended for use by downstream users. All elements of the same blob should report same material meta-data.
        /// </summary>
        public Material Material { get; }

        /// <summary>
        /// Color that is applied to all entries of the same blob. This is also a kind of meta-data as normal colors are stored as part
        /// of the mesh's vertices.
        /// </summary>
        /// <remarks>
        /// Color can be <c>null</c> - this would indicate that no texture is applied, vertices static colors are used for the mesh instead.
        /// </remarks>
        public SurfaceColor SurfaceColor { get; }

        /// <summary>
        /// Both arguments may be null; a null colour means vertex colours are used instead.
        /// </summary>
        public SurfaceResolved(Material material, SurfaceColor surfaceColor) {
            Material = material;
            SurfaceColor = surfaceColor;
        }
    }
}
