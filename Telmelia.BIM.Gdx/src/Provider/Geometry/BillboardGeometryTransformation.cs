/*
 * Transformation that holds a matrix and a separate translation vector, both stored as given with
 * no validation and without being combined.
 */
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class BillboardGeometryTransformation : GeometryTransformation
    {
        public Matrix3D Matrix { get; }
        public Vector3D Translation { get; }

        public BillboardGeometryTransformation(Matrix3D matrix, Vector3D translation)
        {
            Matrix = matrix;
            Translation = translation;
        }
    }
}
