using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Settings for the creation of callouts.
    /// </summary>
    public sealed class CalloutSettings : ISettingsContainer<CalloutSettings>
    {
        #region Properties

        /// <summary>
        /// Get or set a value indicating whether a drafting view shall be created.
        /// </summary>
        /// <remarks>
        /// If this is false no callouts can be done because callouts need this drafting view.
        /// </remarks>
        public bool CreateDraftingView { get; set; } = true;

        /// <summary>
        /// Get or set a value indicating whether colors shall be shown.
        /// </summary>
        public bool ShowColors { get; set; } = false;

        /// <summary>
        /// Get or set a value indicating whether glazing shall be dived.
        /// </summary>
        public bool ShowSplitGlazing { get; set; } = false;

        /// <summary>
        /// Get or set a value indicating whether an exterior perspective shall be shown.
        /// </summary>
        public bool ShowExteriorPerspective { get; set; } = true;

        #endregion Properties

        #region Methods

        /// <summary>
        /// All four flags are overwritten from the source. CreateDraftingView defaults to true,
        /// because the remark above says callouts cannot be made without it.
        /// </summary>
        public void ApplyFrom(CalloutSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.CreateDraftingView = fromSettings.CreateDraftingView;
            this.ShowColors = fromSettings.ShowColors;
            this.ShowSplitGlazing = fromSettings.ShowSplitGlazing;
            this.ShowExteriorPerspective = fromSettings.ShowExteriorPerspective;
        }

        #endregion Methods
    }
}
