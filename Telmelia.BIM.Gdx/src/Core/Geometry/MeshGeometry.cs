using System;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// A class to hold and pass mesh data but only copy if required.
    /// </summary>
    public sealed class MeshGeometry : ICloneable
    {
        /// <summary>
        /// The argument is wrapped in a new GeometryLookup built from it instead of being stored
        /// directly.
        /// </summary>
        public MeshGeometry(GeometryLookup mesh)
        {
            Mesh = new GeometryLookup(mesh);
        }

        public GeometryLookup Mesh { get; }

        /// <summary>
        /// Builds another GeometryLookup from Mesh, so the clone does not hold the same Mesh
        /// instance.
        /// </summary>
        public object Clone()
        {
            return new MeshGeometry(new GeometryLookup(Mesh));
        }
    }
}
