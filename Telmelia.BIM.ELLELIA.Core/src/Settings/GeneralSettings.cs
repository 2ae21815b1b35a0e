/*
 * General preferences: a language name, two view selections that start at -1, cross-section and
 * heat-transfer switches, and a step size in millimeters that defaults to 100. ApplyFrom copies
 * each value one to one, so the defaults only matter for instances that are never filled from
 * another source.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class GeneralSettings : ISettings<GeneralSettings>
    {
        public GeneralSettings()
        {
        }

        /// <summary>
        /// Language is null by default. LanguageSetter.ApplyLanguage treats a null or empty name as
        /// a request for the current UI culture.
        /// </summary>
        public string Language { get; set; }

        public int PerspectiveView { get; set; } = -1;

        public int OpeningSymbolView { get; set; } = -1;

        public bool CrossSectionGlassComplete { get; set; } = false;

        public int StepSizeInMillimeter { get; set; } = 100;

        public bool CrossSectionLine { get; set; } = true;

        public bool HeatTransferCalculation { get; set; } = true;

        public void ApplyFrom(GeneralSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            Language = fromSettings.Language;
            PerspectiveView = fromSettings.PerspectiveView;
            OpeningSymbolView = fromSettings.OpeningSymbolView;
            CrossSectionGlassComplete = fromSettings.CrossSectionGlassComplete;
            StepSizeInMillimeter = fromSettings.StepSizeInMillimeter;
            CrossSectionLine = fromSettings.CrossSectionLine;
            HeatTransferCalculation = fromSettings.HeatTransferCalculation;
        }
    }
}
