/*
 * Pane positions, with Unknown as zero and so the default.
 */
namespace Telmelia.BIM.Gdx.Construction
{
    public enum PaneLocation
    {
        Unknown = 0,
        Inside = 1,
        Center = 2,
        Outside = 3
    }
}
