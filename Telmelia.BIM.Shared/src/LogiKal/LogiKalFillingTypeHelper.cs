/*
 * Sorts filling types into two groups, twelve glass values and five panel values, and both arrays
 * are built once when the class is first used. A type in neither array belongs to no group here,
 * and the arrays can be used for membership checks.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    /// <summary>
    /// Helper with logical groupings of <see cref="LogiKalFillingType"/>
    /// </summary>
    public static class LogiKalFillingTypeHelper
    {
        /// <summary>
        /// Every caller receives this same array instance, and the same holds for PanelTypes, so
        /// writing into an element changes it for all later readers.
        /// </summary>
        public static LogiKalFillingType[] GlassTypes { get; } =
            {
                LogiKalFillingType.GlassWithoutGlazingWithoutBeads,
                LogiKalFillingType.GlassWithoutGlazingWithBeads,
                LogiKalFillingType.IsolatedGlass,
                LogiKalFillingType.DefaultGlass,
                LogiKalFillingType.GlassManuallyCreated,
                LogiKalFillingType.GlassObjekt,
                LogiKalFillingType.ProjectGlass,
                LogiKalFillingType.GlassMacro,
                LogiKalFillingType.ProjectGlassMacro,
                LogiKalFillingType.GlassKink,
                LogiKalFillingType.IsolatedGlassMono,
                LogiKalFillingType.IsolatedGlassFireProtected
            };

        public static LogiKalFillingType[] PanelTypes { get; } =
            {
                LogiKalFillingType.Panel,
                LogiKalFillingType.PanelManuallyCreated,
                LogiKalFillingType.DoorFilling,
                LogiKalFillingType.PanelObject,
                LogiKalFillingType.ExternalDoorFilling
            };
    }
}
