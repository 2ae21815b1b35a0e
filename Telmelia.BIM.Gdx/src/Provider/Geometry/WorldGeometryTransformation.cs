/*
 * Transformation described by a single world matrix, stored exactly as given.
 */
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class WorldGeometryTransformation : GeometryTransformation
    {
        public Matrix3D Matrix { get; }

        public WorldGeometryTransformation(Matrix3D matrix) => Matrix = matrix;
    }
}
