using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for floor plan operation
    /// </summary>
    public sealed class FloorPlanSettings : ISettings<FloorPlanSettings>
    {
        /// <summary>
        ///     Gets or sets door opening angle
        /// </summary>
        public int DoorOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        ///     Gets or sets window opening angle
        /// </summary>
        public int WindowOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        ///     Gets or sets whether to use opening symbol for doors
        /// </summary>
        public bool UseDoorOpeningSymbols { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to use opening symbol for windows
        /// </summary>
        public bool UseWindowOpeningSymbols { get; set; } = true;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(FloorPlanSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Angles are whole degrees defaulting to 90 and are copied without a range check.
            // Negative values or values above 360 pass through unchanged, and both symbol flags
            // default to true.
            this.UseDoorOpeningSymbols = fromSettings.UseDoorOpeningSymbols;
            this.UseWindowOpeningSymbols = fromSettings.UseWindowOpeningSymbols;
            this.DoorOpeningAngleInDegree = fromSettings.DoorOpeningAngleInDegree;
            this.WindowOpeningAngleInDegree = fromSettings.WindowOpeningAngleInDegree;
        }
    }
}
