/*
 * Maps the detailed SashType values onto the coarser DatabaseSashType categories, and classifies
 * sash types as door, fixed glazing, lift-and-slide or slide. AsDataBaseType groups opening
 * variants by inside or outside and by slide direction. It throws for any value not listed, so a
 * SashType member added without a case fails at conversion. The Is* predicates are independent
 * pattern checks and do not call the conversion.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public static class SashTypeExtensions {

    public static DatabaseSashType AsDataBaseType(this SashType sashType) {

        switch (sashType) {
            // Unknown and the names below it all collapse to DatabaseSashType.Unknown, so the
            // stored value no longer tells them apart.
            case SashType.Unknown:
            // Gallery names without a code in the catalogue: no stored category either.
            case SashType.Fixed:
            case SashType.Tilt:
            case SashType.Oneleaved:
            case SashType.Leaf: {
                return DatabaseSashType.Unknown;
            }
            case SashType.FixedOutside: {
                return DatabaseSashType.FixedGlazingOutside;
            }
            case SashType.FixedInside: {
                return DatabaseSashType.FixedGlazingInside;
            }
            // Panel and FixedCasement are stored as WindowInside together with the inward-opening
            // casements, not as fixed glazing.
            case SashType.Panel:
            case SashType.FixedCasement:
            case SashType.TurnTiltInsideLeft:
            case SashType.TurnTiltInsideRight:
            case SashType.TurnInsideLeft:
            case SashType.TurnInsideRight:
            case SashType.TiltBeforeTurnLeft:
            case SashType.TiltBeforeTurnRight:
            case SashType.BottomHungInsideLeft:
            case SashType.BottomHungInsideRight: {
                return DatabaseSashType.WindowInside;
            }
            // TopHungOutsideOpen has no left or right variant and joins the outward-opening window
            // group.
            case SashType.TurnOutsideLeft:
            case SashType.TurnOutsideRight:
            case SashType.TopHungOutsideOpen:
            case SashType.TurnTiltOutsideLeft:
            case SashType.TurnTiltOutsideRight:
            case SashType.TiltBeforeTurnOutsideLeft:
            case SashType.TiltBeforeTurnOutsideRight:
            case SashType.BottomHungOutsideLeft:
            case SashType.BottomHungOutsideRight: {
                return DatabaseSashType.WindowOutside;
            }
            case SashType.DoorInsideLeft:
            case SashType.DoorInsideRight: {
                return DatabaseSashType.DoorInside;
            }
            case SashType.DoorOutsideLeft:
            case SashType.DoorOutsideRight: {
                return DatabaseSashType.DoorOutside;
            }
            case SashType.Frame: {
                return DatabaseSashType.Frame;
            }
            // Lift-and-slide and plain slide variants share the slide-direction categories, so the
            // lift-and-slide distinction is dropped here and only IsLiftAndSlide keeps it.
            case SashType.FixedLiftAndSlide:
            case SashType.FixedSlide: {
                return DatabaseSashType.SlideDirectionFixed;
            }
            case SashType.OpenLeftLiftAndSlide:
            case SashType.OpenLeftSlide: {
                return DatabaseSashType.SlideDirectionLeft;
            }
            case SashType.OpenRightLiftAndSlide:
            case SashType.OpenRightSlide: {
                return DatabaseSashType.SlideDirectionRight;
            }
            // Reached by any value not named above, e.g. an undefined integer cast to SashType;
            // the exception carries the offending value.
            default: {
                throw new ArgumentOutOfRangeException(nameof(sashType), sashType, null);
            }
        }
    }

    /// <summary>
    /// Matches exactly the four values that AsDataBaseType sends to DoorInside or DoorOutside.
    /// </summary>
    public static bool IsDoor(this SashType sashType) {
        return sashType is
            SashType.DoorInsideLeft or
            SashType.DoorInsideRight or
            SashType.DoorOutsideLeft or
            SashType.DoorOutsideRight;
    }

    /// <summary>
    /// Only FixedInside and FixedOutside count; Fixed and FixedCasement return false.
    /// </summary>
    public static bool IsFixedGlazing(this SashType sashType) {
        return sashType is
            SashType.FixedInside or
            SashType.FixedOutside;
    }

    public static bool IsLiftAndSlide(this SashType sashType) {
        return sashType is
            SashType.FixedLiftAndSlide or
            SashType.OpenLeftLiftAndSlide or
            SashType.OpenRightLiftAndSlide;
    }

    public static bool IsSlide(this SashType sashType) {
        return sashType is
            SashType.FixedSlide or
            SashType.OpenLeftSlide or
            SashType.OpenRightSlide;
    }
}
