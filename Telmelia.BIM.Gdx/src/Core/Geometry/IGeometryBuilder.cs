namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// A geometry builder as used by <see cref="Node"/>.
    /// </summary>
    public interface IGeometryBuilder
    {
        /// <summary>
        /// Creates a new geometry least of detail mesh.
        /// </summary>
        /// <returns>A mesh instance.</returns>
        GeometryLookup Build();
    }
}
