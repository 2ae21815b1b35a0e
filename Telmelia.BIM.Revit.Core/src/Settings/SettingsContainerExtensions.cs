/*
 * Copies a settings container by creating an empty instance and applying the source's values to
 * it.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings
{
    public static class SettingsContainerExtensions
    {
        #region Methods

        public static T Clone<T>(this T fromSettings) where T : ISettingsContainer<T>, new()
        {
            if (null == fromSettings)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Optimaly we need a clone function - but not for this settings.
            T toSettings = new T();
            // The copy holds whatever ApplyFrom transfers. For EnvironmentSettings, that means
            // fresh group objects filled with the source's values.
            toSettings.ApplyFrom(fromSettings);

            return toSettings;
        }

        #endregion Methods
    }
}
