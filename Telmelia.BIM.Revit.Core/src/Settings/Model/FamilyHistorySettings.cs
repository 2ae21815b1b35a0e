using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Holds one flag, stored in the FamilyHistorySettings subkey and defaulting to true.
    /// </summary>
    public sealed class FamilyHistorySettings : ISettingsContainer<FamilyHistorySettings>
    {
        #region Methods

        /// <summary>
        /// Only RemoveDeprecatedFamilies is copied; a null source throws.
        /// </summary>
        public void ApplyFrom(FamilyHistorySettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.RemoveDeprecatedFamilies = fromSettings.RemoveDeprecatedFamilies;
        }
        
        /// <summary>
        /// Gets or set a value indicating whether the class should remove families, which are marked as deprecated.
        /// </summary>
        /// <returns>
        /// True This function deletes all elements that are marked as deprecated. These items are not created with ImportDR, LetImportDr and AddComponents.
        /// False, outdated families are not removed.
        /// </returns>
        public bool RemoveDeprecatedFamilies { get; set; } = true;

        #endregion
    }
}
