namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Explicit values; Unknown is zero, the default.
/// </summary>
public enum DoubleCasementType
{
    Unknown = 0,
    WindowTurnTiltTurn = 1,
    WindowTurnTurnTilt = 2,
    DoorInsideLeft = 3,
    DoorInsideRight = 4,
    DoorOutsideLeft = 5,
    DoorOutsideRight = 6,
    WindowTurnTurnLeft = 7,
    WindowTurnTurnRight = 8,

    // The editor's names: no double casement; windows turn + tilt-turn (Wi) or tilt-turn + turn
    // (Iw) and turn + turn with the double casement section on side 1 (IwIw) or 2 (WiWi); doors
    // opening inside or outside.
    None = Unknown,
    NoDoubleCasement = Unknown,
    TwoWiInside = WindowTurnTiltTurn,
    TwoIwInside = WindowTurnTurnTilt,
    TwoIwIw = WindowTurnTurnLeft,
    TwoWiWi = WindowTurnTurnRight,
    TwoDiInside = DoorInsideLeft,
    TwoDeInside = DoorInsideRight,
    TwoDiOutside = DoorOutsideLeft,
    TwoDeOutside = DoorOutsideRight
}
