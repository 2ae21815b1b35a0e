/*
 * Builds user data for a tessellator-made vertex from weighted neighbour data.
 */
namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    internal delegate object CombineCallback(Vec3 position, object[] data, float[] weights);
}
