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
        SlideDirectionRight = 10,
        // Names other parts use for the same values: 014 (a side without an insertion is the frame; the fixed part of a
        // lift-and-slide), 017 (door side, hinged = frame side of a section contour), 023 (double casement pairs; the
        // fixed unit of a drag is that fixed part, not a fixed glazing).
        None = Frame,
        Hinged = Frame,
        Exist = Frame,
        Fixed = SlideDirectionFixed,
        Door = DoorInside,
        FixedUnit = SlideDirectionFixed,
        TwoIw_InsideTop = WindowInside,
        TwoIw_OutsideTop = WindowOutside,
        TwoEDoor_InsideRight = DoorInside,
        TwoEDoor_OutsideRight = DoorOutside,
    }
}
