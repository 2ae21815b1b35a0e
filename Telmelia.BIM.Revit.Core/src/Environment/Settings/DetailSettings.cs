using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for detail operation
    /// </summary>
    public sealed class DetailSettings : ISettings<DetailSettings>
    {
        /// <summary>
        ///     Gets or sets whether to use high level of detail
        /// </summary>
        public bool UseHighLevelOfDetail { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether cuts should be optimized
        /// </summary>
        public bool OptimizeCuts { get; set; } = true;

        /// <summary>
        ///     Gets or sets the import model type
        /// </summary>
        public ImportModelType ImportModelType { get; set; }

        /// <summary>
        ///     Gets <see cref="SubDetailSettings" /> for fine section detail
        /// </summary>
        public SubDetailSettings Fine { get; } = new SubDetailSettings
        {
            IgnoreGasket = true, IgnoreGlazingBead = false, IgnoreLengthArticle = true, IgnorePieceArticle = true
        };

        /// <summary>
        ///     Gets <see cref="SubDetailSettings" /> for coarse section detail
        /// </summary>
        public SubDetailSettings Coarse { get; } = new SubDetailSettings
        {
            IgnoreGasket = true, IgnoreGlazingBead = true, IgnoreLengthArticle = true, IgnorePieceArticle = true
        };

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(DetailSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Both flags default to true, so applying from a freshly constructed instance turns
            // them back on.
            this.UseHighLevelOfDetail = fromSettings.UseHighLevelOfDetail;
            this.OptimizeCuts = fromSettings.OptimizeCuts;
            // This defaults to the enum's default value and is copied without checking that it is
            // defined.
            this.ImportModelType = fromSettings.ImportModelType;
            // Fine and Coarse are copied into their own instances. Their initializers differ only
            // in IgnoreGlazingBead, false for Fine and true for Coarse, but applied source values
            // replace those initializer values completely.
            this.Fine.ApplyFrom(fromSettings.Fine);
            this.Coarse.ApplyFrom(fromSettings.Coarse);
        }
    }
}
