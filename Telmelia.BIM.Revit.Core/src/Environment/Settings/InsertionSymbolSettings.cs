using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for insertion symbol operation
    /// </summary>
    public sealed class InsertionSymbolSettings : ISettings<InsertionSymbolSettings>
    {
        /// <summary>
        ///     Gets or sets whether to draw insertion symbol in 2D drawing (ViewType = ViewPlan/ViewSection ...)
        /// </summary>
        public bool ShowIn2DView { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to draw insertion symbol in 3D drawing (ViewType = View3D)
        /// </summary>
        public bool ShowIn3DView { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(InsertionSymbolSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // The two flags are independent, and the defaults draw the symbol in 2D views only.
            this.ShowIn2DView = fromSettings.ShowIn2DView;
            this.ShowIn3DView = fromSettings.ShowIn3DView;
        }
    }
}
