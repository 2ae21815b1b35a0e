/*
 * Two orientations. Every later name aliases one of them, so Inward == LeftToRight.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model.Miter
{
    public enum PassingOrientation
    {
        Vertical,
        Horizontal,
        // Names 017 uses.
        LeftToRight = Vertical,
        Inward = Vertical,
        RightToLeft = Horizontal,
        Outward = Horizontal,
    }
}
