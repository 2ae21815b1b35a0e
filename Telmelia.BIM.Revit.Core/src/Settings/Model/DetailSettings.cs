using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Fine and Coarse start with different defaults: only Fine keeps glazing beads, since
    /// IgnoreGlazingBead is false there.
    /// </summary>
    public sealed class DetailSettings : ISettingsContainer<DetailSettings>
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this detail settings (use HighLevelOfDetailView).
        /// </summary>
        /// <remarks>
        /// This property marks whether this detail settings needed for the detail-level-view is enabled.
        /// </remarks>
        public bool UseHighLevelOfDetail { get; set; } = true;

        /// <summary>
        /// Gets or sets a value to import the model.
        /// </summary>
        public ImportModelType ImportModelType { get; set; } = ImportModelType.CenterOnSymbolWithRotation;

        /// <summary>
        /// Gets or sets a value indicating whether this OptimizeCuts property is enabled.
        /// </summary>
        public bool OptimizeCuts { get; set; } = true;

        /// <summary>
        /// Details settings for the finer detail-level-view.
        /// </summary>
        public SubDetailSettings Fine { get; } = new() { IgnoreGasket = true, IgnoreGlazingBead = false, IgnoreLengthArticle= true, IgnorePieceArticle = true };
        
        /// <summary>
        /// Details settings for the rougher detail-level-view.
        /// </summary>
        public SubDetailSettings Coarse { get; } = new() { IgnoreGasket = true, IgnoreGlazingBead = true, IgnoreLengthArticle= true, IgnorePieceArticle = true };

        #endregion Properties

        #region Methods

        /// <summary>
        /// Fine and Coarse are copied through their own ApplyFrom, so these get-only instances are
        /// never replaced.
        /// </summary>
        public void ApplyFrom(DetailSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.UseHighLevelOfDetail = fromSettings.UseHighLevelOfDetail;
            this.OptimizeCuts = fromSettings.OptimizeCuts;
            this.ImportModelType = fromSettings.ImportModelType;
            this.Fine.ApplyFrom(fromSettings.Fine);
            this.Coarse.ApplyFrom(fromSettings.Coarse);
        }
        #endregion Methods
    }
}
