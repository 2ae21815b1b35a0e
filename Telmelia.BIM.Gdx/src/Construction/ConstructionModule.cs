/*
 * Declares a node payload type that adds no members of its own.
 */
namespace Telmelia.BIM.Gdx.Construction
{
    public class ConstructionModule : NodePayload
    {
        
    }
}
