using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for sub detail operation
    /// </summary>
    public sealed class SubDetailSettings : ISettings<SubDetailSettings>
    {
        /// <summary>
        ///     Gets or sets whether to ignore glazing bead
        /// </summary>
        public bool IgnoreGlazingBead { get; set; }

        /// <summary>
        ///     Gets or sets whether to ignore gasket
        /// </summary>
        public bool IgnoreGasket { get; set; } = true;

        /// <summary>
        ///     Gets or sets whether to ignore length article
        /// </summary>
        public bool IgnoreLengthArticle { get; set; }

        /// <summary>
        ///     Gets or sets whether to ignore piece article
        /// </summary>
        public bool IgnorePieceArticle { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(SubDetailSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // By class default only IgnoreGasket is true. DetailSettings builds its Fine and
            // Coarse instances with other values, and every flag copied here replaces whichever
            // set was used.
            this.IgnoreGlazingBead = fromSettings.IgnoreGlazingBead;
            this.IgnoreGasket = fromSettings.IgnoreGasket;
            this.IgnoreLengthArticle = fromSettings.IgnoreLengthArticle;
            this.IgnorePieceArticle = fromSettings.IgnorePieceArticle;
        }
    }
}
