using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for synchronization operation
    /// </summary>
    public sealed class SynchronizationSettings : ISettings<SynchronizationSettings>
    {
        /// <summary>
        ///     Gets or sets whether to use Master-Detail view
        /// </summary>
        public bool UseMasterDetailView { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to zero Instance Element Parameters to Alternative
        /// </summary>
        public bool ZeroInstanceElementsToAlternative { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(SynchronizationSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // By default the Master-Detail view is on and zeroing to alternative is off. Both
            // flags are always copied together.
            this.UseMasterDetailView = fromSettings.UseMasterDetailView;
            this.ZeroInstanceElementsToAlternative = fromSettings.ZeroInstanceElementsToAlternative;
        }
    }
}
