/*
 * Relation kinds Intersection, Inside and Parallel, with Intersection as the default zero value.
 */
namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public enum IntersectionRelationType
    {
        Intersection = 0,
        Inside = 1,
        Parallel = 2
    }
}
