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
    WindowTurnTurnRight = 8
}
