/*
 * Classifies stored sash types into lift-and-slide, window and door groups with pattern switches.
 * Any value not listed for a group, including Frame and Unknown, yields false.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class DatabaseSashTypeExtension
    {
        public static bool IsLiftAndSlide(this DatabaseSashType databaseSashType)
        {
            // All three slide-direction values answer true. The conversion from SashType sends
            // plain slide types to these values as well, so this test cannot tell slide from
            // lift-and-slide.
            return databaseSashType switch
            {
                DatabaseSashType.SlideDirectionFixed or DatabaseSashType.SlideDirectionLeft or DatabaseSashType.SlideDirectionRight => true,
                _ => false
            };
        }

        /// <summary>
        /// Fixed glazing on either side counts as a window here, not only opening sashes.
        /// </summary>
        public static bool IsWindow(this DatabaseSashType databaseSashType)
        {
            return databaseSashType switch
            {
                /*Inside*/
                DatabaseSashType.FixedGlazingInside or DatabaseSashType.WindowInside => true,
                /*Outside*/
                DatabaseSashType.WindowOutside or DatabaseSashType.FixedGlazingOutside => true,
                _ => false
            };
        }

        public static bool IsDoor(this DatabaseSashType databaseSashType)
        {
            return databaseSashType switch
            {
                DatabaseSashType.DoorOutside or DatabaseSashType.DoorInside => true,
                _ => false,
            };
        }
    }
}
