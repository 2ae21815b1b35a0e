using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for parameter operation
    /// </summary>
    public sealed class ParameterSettings : ISettings<ParameterSettings>
    {
        /// <summary>
        ///     Gets or sets whether use revit shared parameters
        /// </summary>
        public bool UseSharedParameter { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to show pricing
        /// </summary>
        public bool ShowPrices { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(ParameterSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // By default shared parameters are used and prices are hidden. Both values are copied
            // as they are.
            this.UseSharedParameter = fromSettings.UseSharedParameter;
            this.ShowPrices = fromSettings.ShowPrices;
        }
    }
}
