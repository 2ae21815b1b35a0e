namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Explicit values mirror stored sash type codes and must not be renumbered.
    /// </summary>
    public enum DatabaseSashType
    {
        Unknown = 0,
        Frame = 1,
        FixedGlazingInside = 2,
        WindowInside = 3,
        WindowOutside = 4,
        DoorInside = 5,
        DoorOutside = 6,
        FixedGlazingOutside = 7,
        SlideDirectionFixed = 8,
        SlideDirectionLeft = 9,
        SlideDirectionRight = 10
    }
}
