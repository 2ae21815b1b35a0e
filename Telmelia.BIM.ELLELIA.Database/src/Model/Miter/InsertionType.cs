/*
 * Three insertion kinds. The later names are aliases with equal values, so they compare equal.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model.Miter
{
    public enum InsertionType
    {
        Window,
        Door,
        LiftAndSlide,
        // Names 017 uses.
        LiftSlide = LiftAndSlide,
        Common = Window,
        Internal = Window,
    }
}
