/*
 * Holds four flags that choose which sub-detail item kinds to ignore, and only the gasket flag
 * starts true. ApplyFrom copies all four from another instance and throws on null, so any new flag
 * must also be copied there or it will not carry over.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class SubDetailSettings : ISettingsContainer<SubDetailSettings>
    {
        public bool IgnoreGlazingBead { get; set; }

        public bool IgnoreGasket { get; set; } = true;
        public bool IgnoreLengthArticle { get; set; }
        public bool IgnorePieceArticle { get; set; }

        public void ApplyFrom(SubDetailSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            IgnoreGlazingBead = fromSettings.IgnoreGlazingBead;
            IgnoreGasket = fromSettings.IgnoreGasket;
            IgnoreLengthArticle = fromSettings.IgnoreLengthArticle;
            IgnorePieceArticle = fromSettings.IgnorePieceArticle;
        }
    }
}
