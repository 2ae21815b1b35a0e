/*
 * Maps each SashType to two independent labels, an opening direction and a classification, using
 * pattern-matching switches with no shared state. In both maps, any type that is not listed falls
 * through to None. A type therefore gets a label only when it is named explicitly in a switch arm.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils
{
    /// <summary>
    /// The two maps do not mirror each other. DoorTRightBottom opens Left and DoorTLeftBottom opens
    /// Right. DoorTBTLeft, DoorTBTRight and TiltTopHingeBottom have a direction but classify as
    /// None. Door is given only to the four SL/SB doorside types. SL control-side types are None,
    /// while SB control-side types are Window. LiftAndSlide covers SFIX_FIX, VFIX_FIX and the four
    /// TD types. The explicit None arm returns the same result as the default arm.
    /// </summary>
    public static class SashClassificator
    {
        /// <summary>
        /// Gets the opening direction.
        /// </summary>
        /// <param name="sashType">The sash type.</param>
        public static SashOpeningDirection GetOpeningDirection(SashType sashType) =>
            sashType switch
            {
                SashType.TiltTurnLeft or
                SashType.DoorLeft or
                SashType.DoorTLeft or
                SashType.DoorSLControlsideLeft or
                SashType.DoorSBControlsideLeft or
                SashType.DoorSLDoorsideLeft or
                SashType.DoorSBDoorsideLeft or
                SashType.DoorTBLeft or
                SashType.DoorTRightBottom or
                SashType.DoorTBTRight => SashOpeningDirection.Left,
                SashType.TiltTurnRight or
                SashType.DoorRight or
                SashType.DoorTRight or
                SashType.DoorSLControlsideRight or
                SashType.DoorSBControlsideRight or
                SashType.DoorSLDoorsideRight or
                SashType.DoorSBDoorsideRight or
                SashType.DoorTBRight or
                SashType.DoorTLeftBottom or
                SashType.DoorTBTLeft => SashOpeningDirection.Right,
                SashType.TiltTopHingeBottom => SashOpeningDirection.Bottom,
                _ => SashOpeningDirection.None,
            };

        /// <summary>
        /// Classifications the specified sash type.
        /// </summary>
        /// <param name="sashType">The sash type.</param>
        public static SashClassification Classification(SashType sashType) =>
            sashType switch
            {
                SashType.DoorSLDoorsideLeft or
                SashType.DoorSLDoorsideRight or
                SashType.DoorSBDoorsideLeft or
                SashType.DoorSBDoorsideRight
                    => SashClassification.Door,
                SashType.TiltTurnLeft or
                SashType.TiltTurnRight or
                SashType.DoorLeft or
                SashType.DoorRight or
                SashType.DoorTLeft or
                SashType.DoorTRight or
                SashType.DoorSBControlsideLeft or
                SashType.DoorSBControlsideRight or
                SashType.DoorTBLeft or
                SashType.DoorTBRight or
                SashType.DoorTRightBottom or
                SashType.DoorTLeftBottom
                    => SashClassification.Window,
                SashType.HSchiebe_FIX or
                SashType.VSchiebe_FIX or
                SashType.HFIX_Schiebe or
                SashType.HFIX_FIX or
                SashType.VFIX_Schiebe or
                SashType.SFIX_Schiebe or
                SashType.DoorSLControlsideLeft or
                SashType.DoorSLControlsideRight or
                SashType.TiltTopHingeBottom or
                SashType.DoorTBTRight or
                SashType.DoorTBTLeft
                    => SashClassification.None,
                SashType.SFIX_FIX or
                SashType.VFIX_FIX or
                SashType.TDMR or
                SashType.TDML or
                SashType.TDBL or
                SashType.TDBR
                    => SashClassification.LiftAndSlide,
                _ => SashClassification.None,
            };
    }
}
