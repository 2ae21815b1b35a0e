using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for sill operation
    /// </summary>
    public sealed class SillHeightSettings : ISettings<SillHeightSettings>
    {
        /// <summary>
        ///     Gets or sets sillheight for door revit elements
        /// </summary>
        public int SillHeightDoors { get; set; }

        /// <summary>
        ///     Gets or sets sillheight for window revit elements
        /// </summary>
        public int SillHeightWindows { get; set; } = 915;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(SillHeightSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Heights are plain integers, 0 for doors and 915 for windows by default. They are
            // copied without any range check, so negative values pass through.
            this.SillHeightDoors = fromSettings.SillHeightDoors;
            this.SillHeightWindows = fromSettings.SillHeightWindows;
        }
    }
}
