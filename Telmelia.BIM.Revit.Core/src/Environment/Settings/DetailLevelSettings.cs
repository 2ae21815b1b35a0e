using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for detail level operation
    /// </summary>
    public sealed class DetailLevelSettings : ISettings<DetailLevelSettings>
    {
        /// <summary>
        ///     Gets or sets whether to use normal model section box as source
        /// </summary>
        public bool UseModelSection { get; set; }

        /// <summary>
        ///     Gets or sets whether colors should be displayed
        /// </summary>
        public bool ShowColors { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(DetailLevelSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }


            // Both flags default to false. Every property must be copied here, or Clone and file
            // reads drop it.
            this.UseModelSection = fromSettings.UseModelSection;
            this.ShowColors = fromSettings.ShowColors;
        }
    }
}
