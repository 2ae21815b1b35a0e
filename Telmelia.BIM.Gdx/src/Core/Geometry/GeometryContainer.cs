using System;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// Holds a mesh for a specific lod.
    /// </summary>
    public sealed class GeometryContainer
    {
        /// <summary>
        /// A null mesh is rejected. levelOfDetail is stored unchecked, so any int is accepted,
        /// including negative values.
        /// </summary>
        public GeometryContainer(MeshGeometry mesh, int levelOfDetail)
        {
            MeshGeometry = mesh ?? throw new ArgumentNullException(nameof(mesh));
            LevelOfDetail = levelOfDetail;
        }

        /// <summary>
        /// Returns the LevelOfDetail. This value has no meaning and is just a sorting cludge to apply the the caching priority.
        /// This priority should apply to stuff which is present most of the time.
        /// </summary>
        public int LevelOfDetail { get; }

        public MeshGeometry MeshGeometry { get; }
    }
}
