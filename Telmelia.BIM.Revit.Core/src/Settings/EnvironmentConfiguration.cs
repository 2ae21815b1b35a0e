/*
 * Immutable record of three API availability flags, set once through the constructor and readable
 * only through get-only properties.
 */
namespace Telmelia.BIM.Revit.Core.Settings
{
    /// <summary>
    /// This class describes the general environment config.
    /// </summary>
    public sealed class EnvironmentConfiguration
    {
        public bool ApiAvailable { get; }
        public bool ApiPermanentLoginAvailable { get; }
        public bool ApiProjectSelectionAvailable { get; }

        /// <summary>
        /// The flags are stored exactly as passed, with no check of one against another.
        /// </summary>
        public EnvironmentConfiguration(bool apiAvailable, bool apiPermanentLoginAvailable, bool apiProjectSelectionAvailable)
        {
            ApiAvailable = apiAvailable;
            ApiPermanentLoginAvailable = apiPermanentLoginAvailable;
            ApiProjectSelectionAvailable = apiProjectSelectionAvailable;
        }
    }
}
