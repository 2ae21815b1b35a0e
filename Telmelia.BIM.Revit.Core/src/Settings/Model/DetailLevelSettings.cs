using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Holds the ModelSection display options. Both default to false and are stored under the
    /// CrossSection\ModelSection subkey.
    /// </summary>
    public sealed class DetailLevelSettings : ISettingsContainer<DetailLevelSettings>
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the model is visible in the created Revit view.
        /// </summary>
        public bool UseModelSection { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether colors will be shown on hatching.
        /// </summary>
        public bool ShowColors { get; set; } = false;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Both flags are copied and nothing else is touched; a null source throws.
        /// </summary>
        public void ApplyFrom(DetailLevelSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.UseModelSection = fromSettings.UseModelSection;
            this.ShowColors = fromSettings.ShowColors;
        }

        #endregion Methods
    }
}
