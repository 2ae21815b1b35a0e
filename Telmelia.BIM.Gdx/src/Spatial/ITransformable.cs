/*
 * Anything that changes itself in place by a Matrix3D transform.
 */
namespace Telmelia.BIM.Gdx.Spatial
{
    public interface ITransformable
    {
        void Transform(Matrix3D matrix);
    }
}
