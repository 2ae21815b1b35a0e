/*
 * Machining kinds with fixed, non-consecutive numeric values; zero, the default, names no member.
 */
namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    public enum MachiningTypes
    {
        Countersink = 66,
        CirclePocket = 67,
        Drilling = 68,
        Longhole = 76,
        Rectangle = 82,
        Notch = 83,
        Tap = 84
    }
}
