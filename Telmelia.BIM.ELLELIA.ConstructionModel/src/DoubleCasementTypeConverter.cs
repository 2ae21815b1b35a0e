/*
 * Converts in both directions between a double-casement type and a set of three values: the sash
 * types for its two sides plus a side number of 1 or 2. Each of the eight handled types maps to a
 * pair and side that GetDoubleCasementType turns back into the same type.
 */
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public static class DoubleCasementTypeConverter
{
    /// <summary>
    /// Transforms double casement type to corresponding sash types.
    /// </summary>
    public static void GetSashTypes(this DoubleCasementType doubleCasementType, out Database.Model.SashType sashTypeSide1,
        out Database.Model.SashType sashTypeSide2, out int doubleCasementSide)
    {
        // Unknown and any value not listed throw, so callers must handle Unknown before
        // converting. Inside and outside doors share one sash pair each for left and right and
        // differ only in the side number; side 2 means right for inside doors but left for outside
        // doors.
        switch (doubleCasementType)
        {
            case DoubleCasementType.WindowTurnTiltTurn:
                sashTypeSide1 = Database.Model.SashType.TurnSash;
                sashTypeSide2 = Database.Model.SashType.TiltAndTurn;
                doubleCasementSide = 2;
                break;
            case DoubleCasementType.WindowTurnTurnTilt:
                sashTypeSide1 = Database.Model.SashType.TurnTilt;
                sashTypeSide2 = Database.Model.SashType.TurnSashInverted;
                doubleCasementSide = 1;
                break;
            case DoubleCasementType.DoorInsideLeft:
                sashTypeSide1 = Database.Model.SashType.RabatDoorNoInvert;
                sashTypeSide2 = Database.Model.SashType.RabatDoorInverted;
                doubleCasementSide = 1;
                break;
            case DoubleCasementType.DoorInsideRight:
                sashTypeSide1 = Database.Model.SashType.RabatDoorNoInvert;
                sashTypeSide2 = Database.Model.SashType.RabatDoorInverted;
                doubleCasementSide = 2;
                break;
            case DoubleCasementType.DoorOutsideLeft:
                sashTypeSide1 = Database.Model.SashType.OuterDoorLeft;
                sashTypeSide2 = Database.Model.SashType.OuterDoorRight;
                doubleCasementSide = 2;
                break;
            case DoubleCasementType.DoorOutsideRight:
                sashTypeSide1 = Database.Model.SashType.OuterDoorLeft;
                sashTypeSide2 = Database.Model.SashType.OuterDoorRight;
                doubleCasementSide = 1;
                break;
            case DoubleCasementType.WindowTurnTurnLeft:
                sashTypeSide1 = Database.Model.SashType.TurnTilt;
                sashTypeSide2 = Database.Model.SashType.TiltAndTurn;
                doubleCasementSide = 1;
                break;
            case DoubleCasementType.WindowTurnTurnRight:
                sashTypeSide1 = Database.Model.SashType.TurnTilt;
                sashTypeSide2 = Database.Model.SashType.TiltAndTurn;
                doubleCasementSide = 2;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(doubleCasementType), doubleCasementType, null);
        }
    }

    /// <summary>
    /// Side 0 yields Unknown whatever the sash types. Otherwise the pair is matched in the order
    /// below, and a pair not listed yields Unknown. Example: RabatDoorNoInvert with
    /// RabatDoorInverted and side 2 gives DoorInsideRight.
    /// </summary>
    public static DoubleCasementType GetDoubleCasementType(int doubleCasementSide, Database.Model.SashType sashTypeSide1,
        Database.Model.SashType sashTypeSide2)
    {
        if (doubleCasementSide == 0)
        {
            return DoubleCasementType.Unknown;
        }

        // The first two pairs ignore the side number once it is non-zero, so TurnSash with
        // TiltAndTurn and side 5 still gives WindowTurnTiltTurn.
        if (sashTypeSide1 == Database.Model.SashType.TurnSash && sashTypeSide2 == Database.Model.SashType.TiltAndTurn)
        {
            return DoubleCasementType.WindowTurnTiltTurn;
        }
        if (sashTypeSide1 == Database.Model.SashType.TurnTilt && sashTypeSide2 == Database.Model.SashType.TurnSashInverted)
        {
            return DoubleCasementType.WindowTurnTurnTilt;
        }
        // For the three side-dependent pairs, a side other than 1 or 2 throws instead of returning
        // Unknown.
        if (sashTypeSide1 == Database.Model.SashType.RabatDoorNoInvert && sashTypeSide2 == Database.Model.SashType.RabatDoorInverted)
        {
            return doubleCasementSide switch
            {
                1 => DoubleCasementType.DoorInsideLeft, 
                2 => DoubleCasementType.DoorInsideRight,
                _ => throw new ArgumentOutOfRangeException(nameof(doubleCasementSide), doubleCasementSide, null)
            };
        }
        // Side numbers map the opposite way from the inside doors: 1 gives DoorOutsideRight and 2
        // gives DoorOutsideLeft, matching GetSashTypes.
        if (sashTypeSide1 == Database.Model.SashType.OuterDoorLeft && sashTypeSide2 == Database.Model.SashType.OuterDoorRight)
        {
            return doubleCasementSide switch
            {
                1 => DoubleCasementType.DoorOutsideRight, 
                2 => DoubleCasementType.DoorOutsideLeft,
                _ => throw new ArgumentOutOfRangeException(nameof(doubleCasementSide), doubleCasementSide, null)
            };
        }
        if (sashTypeSide1 == Database.Model.SashType.TurnTilt && sashTypeSide2 == Database.Model.SashType.TiltAndTurn)
        {
            return doubleCasementSide switch
            {
                1 => DoubleCasementType.WindowTurnTurnLeft, 
                2 => DoubleCasementType.WindowTurnTurnRight,
                _ => throw new ArgumentOutOfRangeException(nameof(doubleCasementSide), doubleCasementSide, null)
            };
        }
        
        // Reached by a non-zero side with a sash pair that none of the five checks recognise.
        return DoubleCasementType.Unknown;
    }
}
