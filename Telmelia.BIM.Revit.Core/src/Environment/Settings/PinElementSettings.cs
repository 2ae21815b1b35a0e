using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for pin element operation
    /// </summary>
    public sealed class PinElementSettings : ISettings<PinElementSettings>
    {
        /// <summary>
        ///     Gets or sets whether to pin the element in Revit
        /// </summary>
        public bool IsPinned { get; set; } = true;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(PinElementSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Defaults to true, so applying from a freshly constructed instance turns pinning back
            // on.
            this.IsPinned = fromSettings.IsPinned;
        }
    }
}
