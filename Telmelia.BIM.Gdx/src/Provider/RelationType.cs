/*
 * Names three kinds of relation: intersection, containment, and being parallel.
 */
namespace Telmelia.BIM.Gdx.Provider
{
    public enum RelationType
    {
        Intersection,
        Inside,
        Parallel
    }
}
