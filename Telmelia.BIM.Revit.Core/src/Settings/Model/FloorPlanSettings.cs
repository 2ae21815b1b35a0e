using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class FloorPlanSettings : ISettingsContainer<FloorPlanSettings>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the angle of the door opening symbol
        /// </summary>
        public int DoorOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        /// Gets or sets the angle of the window opening symbol
        /// </summary>
        public int WindowOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        /// Gets or sets a value indicating whether door opening symbols are used to show doors in CrossSectionElementImporterFx
        /// </summary>
        /// <returns>
        /// True, Door opening symbols are used.
        /// </returns>
        /// <returns>
        /// False, a detail component is used
        /// </returns>
        public bool UseDoorOpeningSymbols { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether window opening symbols are used to show windows in CrossSectionElementImporterFx
        /// </summary>
        /// <returns>
        /// True, Window opening symbols are used.
        /// </returns>
        /// <returns>
        /// False, a detail component is used
        /// </returns>
        public bool UseWindowOpeningSymbols { get; set; } = true;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies both symbol flags and both angles; the order does not matter because the values
        /// are independent.
        /// </summary>
        public void ApplyFrom(FloorPlanSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.UseDoorOpeningSymbols = fromSettings.UseDoorOpeningSymbols;
            this.UseWindowOpeningSymbols = fromSettings.UseWindowOpeningSymbols;
            this.DoorOpeningAngleInDegree = fromSettings.DoorOpeningAngleInDegree;
            this.WindowOpeningAngleInDegree = fromSettings.WindowOpeningAngleInDegree;
        }

        #endregion Methods
    }
}
