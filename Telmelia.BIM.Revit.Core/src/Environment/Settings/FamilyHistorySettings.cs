using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings family history operation
    /// </summary>
    public sealed class FamilyHistorySettings : ISettings<FamilyHistorySettings>
    {
        /// <summary>
        ///     Gets or sets whether to remove deprecated object families during import
        /// </summary>
        public bool RemoveDeprecatedFamilies { get; set; } = true;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(FamilyHistorySettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Defaults to true, so applying from a freshly constructed instance switches removal
            // back on.
            this.RemoveDeprecatedFamilies = fromSettings.RemoveDeprecatedFamilies;
        }
    }
}
