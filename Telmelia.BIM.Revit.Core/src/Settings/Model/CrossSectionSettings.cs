using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Settings for the Creation of CrossSections.
    /// </summary>
    public sealed class CrossSectionSettings : ISettingsContainer<CrossSectionSettings>
    {
        #region Properties

        /// <summary>
        /// Settings regarding:
        /// - Sectionviews created in Revit
        /// - How to display those views
        /// </summary>
        public Revit.Core.Settings.Model.DetailLevelSettings DetailLevelSettings { get; } = new Revit.Core.Settings.Model.DetailLevelSettings();

        /// <summary>
        /// Settings regarding how to create special silhouette views.
        /// </summary>
        public Revit.Core.Settings.Model.CalloutSettings CalloutSettings { get; } = new Revit.Core.Settings.Model.CalloutSettings();

        /// <summary>
        /// Settings regarding the cut of the model and how to display the cuts.
        /// </summary>
        public Telmelia.BIM.Revit.Core.Settings.Model.FloorPlanSettings FloorPlanSettings { get; } = new Telmelia.BIM.Revit.Core.Settings.Model.FloorPlanSettings();

        #endregion Properties

        #region Methods

        /// <summary>
        /// The nested groups are copied in place, so references to them held elsewhere stay valid.
        /// </summary>
        public void ApplyFrom(CrossSectionSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.DetailLevelSettings.ApplyFrom(fromSettings.DetailLevelSettings);
            this.FloorPlanSettings.ApplyFrom(fromSettings.FloorPlanSettings);
            this.CalloutSettings.ApplyFrom(fromSettings.CalloutSettings);
        }

        #endregion Methods
    }
}
