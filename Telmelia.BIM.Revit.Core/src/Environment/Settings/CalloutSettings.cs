using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for callout operation
    /// </summary>
    public sealed class CalloutSettings : ISettings<CalloutSettings>
    {
        /// <summary>
        ///     Gets or sets whether a drafting view should be used
        /// </summary>
        public bool CreateDraftingView { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to show colors
        /// </summary>
        public bool ShowColors { get; set; }

        /// <summary>
        ///     Gets or sets whether to show the split glazing
        /// </summary>
        public bool ShowSplitGlazing { get; set; }

        /// <summary>
        ///     Gets or sets whether to show exterior perspective
        /// </summary>
        public bool ShowExteriorPerspective { get; set; } = true;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(CalloutSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // By default CreateDraftingView and ShowExteriorPerspective are true and the other two
            // are false. A property left out of this list would be lost by Clone and by reading
            // settings from file.
            this.CreateDraftingView = fromSettings.CreateDraftingView;
            this.ShowColors = fromSettings.ShowColors;
            this.ShowSplitGlazing = fromSettings.ShowSplitGlazing;
            this.ShowExteriorPerspective = fromSettings.ShowExteriorPerspective;
        }
    }
}
