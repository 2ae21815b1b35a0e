/*
 * Translates the detailed sash types into the coarser stored types and answers group questions
 * directly on the detailed type. The conversion drops handedness and opening style and keeps
 * mostly the inside or outside side. Ask predicates such as IsSlide before converting when that
 * detail matters.
 */
using System;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class SashTypeExtensions
    {
        public static DatabaseSashType AsDataBaseType(this SashType sashType)
        {
            // Opening sashes map by side to WindowInside or WindowOutside, doors to DoorInside or
            // DoorOutside, and slide and lift-and-slide types share the slide-direction values.
            // Panel and FixedCasement land on WindowInside rather than fixed glazing. Any value
            // not listed here throws ArgumentOutOfRangeException.
            return sashType switch
            {
                SashType.Unknown => DatabaseSashType.Unknown,
                SashType.FixedOutside => DatabaseSashType.FixedGlazingOutside,
                SashType.FixedInside => DatabaseSashType.FixedGlazingInside,
                /*Inside*/
                SashType.Panel or SashType.TurnInsideLeft or SashType.TurnInsideRight or SashType.TurnTiltInsideLeft or SashType.TurnTiltInsideRight or SashType.TiltBeforeTurnLeft or SashType.TiltBeforeTurnRight or SashType.BottomHungInsideLeft or SashType.BottomHungInsideRight or SashType.FixedCasement => DatabaseSashType.WindowInside,
                /*Outside*/
                SashType.TurnOutsideLeft or SashType.TurnOutsideRight or SashType.TiltBeforeTurnOutsideLeft or SashType.TiltBeforeTurnOutsideRight or SashType.TopHungOutsideOpen or SashType.TurnTiltOutsideLeft or SashType.TurnTiltOutsideRight or SashType.BottomHungOutsideLeft or SashType.BottomHungOutsideRight => DatabaseSashType.WindowOutside,
                /*Inside*/
                SashType.DoorInsideLeft or SashType.DoorInsideRight => DatabaseSashType.DoorInside,
                /*Outside*/
                SashType.DoorOutsideLeft or SashType.DoorOutsideRight => DatabaseSashType.DoorOutside,
                SashType.Frame => DatabaseSashType.Frame,
                SashType.FixedSlide or SashType.FixedLiftAndSlide => DatabaseSashType.SlideDirectionFixed,
                SashType.OpenLeftSlide or SashType.OpenLeftLiftAndSlide => DatabaseSashType.SlideDirectionLeft,
                SashType.OpenRightSlide or SashType.OpenRightLiftAndSlide => DatabaseSashType.SlideDirectionRight,
                _ => throw new ArgumentOutOfRangeException(nameof(sashType), sashType, null),
            };
        }

        /// <summary>
        /// Covers all four door types, inside and outside, left and right; after conversion these
        /// are exactly the types DatabaseSashType.IsDoor accepts.
        /// </summary>
        public static bool IsDoor(this SashType sashType)
        {
            return sashType switch
            {
                SashType.DoorOutsideLeft or SashType.DoorOutsideRight or SashType.DoorInsideLeft or SashType.DoorInsideRight => true,
                _ => false,
            };
        }

        /// <summary>
        /// Only the two fixed glazing types count. Panel and FixedCasement do not, although their
        /// conversion lands among windows.
        /// </summary>
        public static bool IsFixedGlazing(this SashType sashType)
        {
            return sashType switch
            {
                SashType.FixedInside or SashType.FixedOutside => true,
                _ => false,
            };
        }

        /// <summary>
        /// Plain slide types are excluded here and covered by IsSlide, so the two sets don't
        /// overlap, while after conversion both fall onto the same slide-direction values.
        /// </summary>
        public static bool IsLiftAndSlide(this SashType sashType)
        {
            return sashType switch
            {
                SashType.FixedLiftAndSlide or SashType.OpenLeftLiftAndSlide or SashType.OpenRightLiftAndSlide => true,
                _ => false,
            };
        }

        public static bool IsSlide(this SashType sashType)
        {
            return sashType switch
            {
                SashType.FixedSlide or SashType.OpenLeftSlide or SashType.OpenRightSlide => true,
                _ => false,
            };
        }
    }
}
