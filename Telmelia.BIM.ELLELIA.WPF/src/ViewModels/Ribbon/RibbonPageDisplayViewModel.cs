using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    /// <summary>
    /// Display ribbon page. Captions and tooltips wrap delegates, so each text is fetched from
    /// GlobalTranslation when it is read rather than fixed at construction.
    /// </summary>
    public sealed class RibbonPageDisplayViewModel : RibbonPageViewModel
    {
        /// <summary>
        /// Beschriftung im DX-Ribbon
        /// </summary>
        public override TranslatedText Caption { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Ansicht", 900, 661));

        #region CameraMove

        /// <summary>
        /// Bezeichnung des Perspektiven-Buttons
        /// </summary>
        public TranslatedText PerspectiveText { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Perspektive", 900, 455));

        /// <summary>
        /// Bezeichnung des Buttons zur schnellen Auswahl der Außenperspektive
        /// </summary>
        public TranslatedText ExteriorText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Außenansicht", 900, 456));

        /// <summary>
        /// Bezeichnung des Buttons zur schnellen Auswahl der Innenperspektive
        /// </summary>
        public TranslatedText InteriorText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Innenansicht", 900, 457));

        /// <summary>
        /// Tooltip für den Button der Außenperspektive
        /// </summary>
        public TooltipViewModel TooltipApplyExteriorView { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Außenansicht", 900, 496)),
                new TranslatedText(() =>
                    GlobalTranslation.Instance.Tx("Wechsel zu Außenansicht.", 900, 497)));

        /// <summary>
        /// Tooltip für den Button der Innenperspektive
        /// </summary>
        public TooltipViewModel TooltipApplyInteriorView { get; } =
            new(
                 new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Innenansicht", 900, 498)),
                new TranslatedText(() =>
                    GlobalTranslation.Instance.Tx("Wechsel zu Innenansicht.", 900, 499)));

        #endregion

        #region GlassView

        /// <summary>
        /// Bezeichnung für GlassView
        /// </summary>
        public TranslatedText GlassViewText { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Glasdarstellung", 900, 165));

        /// <summary>
        /// Anzeige der Gläser vollständig
        /// </summary>
        public TranslatedText GlassViewModeCompleteText { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Gläser vollständig", 900, 166));

        /// <summary>
        /// Anzeige der Gläser abgerissen
        /// </summary>
        public TranslatedText GlassViewModeSplitText { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Gläser abgerissen", 900, 167));

        /// <summary>
        /// Gibt an, ob die Gläser mit Überstand gezeichnet werden
        /// </summary>
        public ObservableObject<bool> GlassViewModeComplete { get; } = new(false);

        /// <summary>
        /// Tooltip für GalssView
        /// </summary>
        public TooltipViewModel TooltipGlassViewData { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Ganzglasdarstellung", 900, 117)),
                new TranslatedText(() =>
                    GlobalTranslation.Instance.Tx("Wechseln Sie zwischen der vollständigen und der abgerissenen Darstellung des Glases.", 900, 119)));

        #endregion

        #region CrossSectionLines

        /// <summary>
        /// Bezeichnung für CrossSectionLines
        /// </summary>
        public TranslatedText CrossSectionLineViewModeText { get; } = 
            new(() => GlobalTranslation.Instance.Tx("Schnittlinien", 900, 520));

        /// <summary>
        /// Anzeige der Schnittlinien
        /// </summary>
        public TranslatedText ShowCrossSectionLineViewModeText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Schnittlinien anzeigen", 900, 521));

        /// <summary>
        /// Ausblenden der Schnittlinien
        /// </summary>
        public TranslatedText HideCrossSectionLineViewModeText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Schnittlinien ausblenden", 900, 522));

        /// <summary>
        /// Gibt an, ob die Schnittlinien gezeichnet werden
        /// </summary>
        public ObservableObject<bool> ShowCrossSectionLineViewMode { get; } = new(true);

        /// <summary>
        /// Tooltip für die CrossSectionLines
        /// </summary>
        public TooltipViewModel TooltipCrossSectionLineInfo { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Schnittlinien", 900, 523)),
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Anzeigen und Ausblenden der Schnittlinien.", 900, 524)));

        #endregion


        /// <summary>
        /// Übersetzung Parameter
        /// </summary>
        public TranslatedText ParameterText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Parameter", 900, 398));

        /// <summary>
        /// Parameter bearbeiten
        /// </summary>
        public RibbonButtonViewModel EditParameter { get; } =
            new(
                new TranslatedText(() => GlobalTranslation.Instance.Tx("Parameter bearbeiten", 900, 399)),
                new TooltipViewModel(
                    new TranslatedText(() => GlobalTranslation.Instance.Tx("Parameter bearbeiten", 900, 400)),
                new TranslatedText(() => GlobalTranslation.Instance.Tx("Bearbeiten Sie die dem Modell hinterlegten Parameter.", 900, 401))),
                true, true, false);

        /// <summary>
        /// Konstruktor
        /// </summary>
        public RibbonPageDisplayViewModel(PerspectiveViewModel perspectiveViewData) 
            : base(perspectiveViewData)
        {

        }

        /// <summary>
        /// Display options do not depend on suite content, so nothing is toggled here.
        /// </summary>
        public override void SetRibbonMode(Database.Model.SuiteContent suiteContent)
        {
            
        }
    }
}
