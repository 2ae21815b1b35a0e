/*
 * Clockwise is zero here, while the tessellator's ContourOrientation numbers Original as zero.
 */
namespace Telmelia.BIM.Gdx.Construction.Section
{
    public enum SectionSanitizerContourOrientation
    {
        Clockwise = 0,
        CounterClockwise = 1,
        Original = 2
    }
}
