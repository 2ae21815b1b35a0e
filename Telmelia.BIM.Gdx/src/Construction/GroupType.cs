/*
 * Hardware group kinds with fixed numeric values, Unknown being zero and so the default of an
 * unset field.
 */
namespace Telmelia.BIM.Gdx.Construction
{
    public enum GroupType
    {
        Unknown = 0,
        PushHandle = 1,
        LockCylinder = 2,
        CylinderEscutcheonPlate = 3,
        Handle = 4,
        Knob = 5,
        HandleWithLongPlate = 6,
        KnobWithLongPlate = 7,
        LongPlate = 8,
        WindowHandle = 9,
        Hinge = 10
    }
}
