/*
 * Builds the view model for the insertion ribbon page: translated group labels, three profile
 * comboboxes, two type galleries for sash types and double casement types, and buttons for
 * connecting, splitting, glazing and copying or pasting insertion properties. Every label and
 * tooltip text is handed over as a lambda around a GlobalTranslation lookup rather than as a ready
 * string. All controls are created once in property initializers and never replaced; the
 * constructor only forwards the perspective view model to the base class. SetRibbonMode then
 * derives the visibility of the controls from the flags of a SuiteContent, so visibility changes
 * only when that method runs.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    /// <summary>
    /// All members are get-only auto-properties initialized inline, so bindings always point at the
    /// same control objects; only the observable state inside them, such as IsVisible, is changed
    /// afterwards.
    /// </summary>
    public sealed class RibbonPageInsertionViewModel : RibbonPageViewModel
    {
        /// <summary>
        /// Beschriftung im DX-Ribbon
        /// </summary>
        public override TranslatedText Caption { get; } =
            new(() => GlobalTranslation.Instance.Tx("Einsatz", 900, 156));

        /// <summary>
        /// Bezeichnung für ProfileSelection
        /// </summary>
        public TranslatedText ProfileSelectionText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Profile", 900, 642));

        /// <summary>
        /// Quelle und Inhalt der Flügelprofil-Combobox
        /// </summary>
        public RibbonCombo<ProfileSelectionItem<int>> SashProfileSource { get; } =
            new (
                new(() => GlobalTranslation.Instance.Tx("Flügel", 900, 884)),
                new(
                    new(() => GlobalTranslation.Instance.Tx("Flügelprofil", 900, 885)),
                    new(() => GlobalTranslation.Instance.Tx("Klicken Sie mit der Maus auf eine Konfiguration für den Flügel.", 900, 886))),
                true, true);

        /// <summary>
        /// Quelle und Inhalt der Stulpprofil-Combobox
        /// </summary>
        public RibbonCombo<ProfileSelectionItem<ProfileCombination>> DoubleCasementProfileSource { get; } =
            new (
                new(() => GlobalTranslation.Instance.Tx("Stulp", 900, 381)),
                new(
                    new(() => GlobalTranslation.Instance.Tx("Stulpkombination", 900, 887)),
                    new(() => GlobalTranslation.Instance.Tx("Klicken Sie mit der Maus auf eine Konfiguration für die Stulpkombination.", 900, 888))),
                true, true);   

        /// <summary>
        /// Quelle und Inhalt der Bodenabschluss-Combobox
        /// </summary>
        public RibbonCombo<ProfileSelectionItem<ProfileCombination>> BottomProfileSource { get; } =
            new (
                new(() => GlobalTranslation.Instance.Tx("Bodenabschluss", 900, 889)),
                new(
                    new(() => GlobalTranslation.Instance.Tx("Bodenabschlussprofil", 900, 890)),
                    new(() => GlobalTranslation.Instance.Tx("Klicken Sie mit der Maus auf eine Konfiguration für den Bodenabschluss.", 900, 891))),
                true, true);

        /// <summary>
        /// Bezeichnung für InsertionTypes
        /// </summary>
        public TranslatedText InsertionTypesText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Einsatztypauswahl", 900, 892));

        /// <summary>
        /// Quelle und Inhalt der Einsatztyp-Galerie
        /// </summary>
        public RibbonGallery<Database.Model.SashType> InsertionTypes { get; } =
            new(true, true);

        /// <summary>
        /// Tooltip für InsertionTypes
        /// </summary>
        public TooltipViewModel InsertionTypesTooltip { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Einsatztypauswahl", 900, 893)),
                new TranslatedText(() =>
                    GlobalTranslation.Instance.Tx("Wählen Sie einen Einsatztyp. Wählen Sie ein Feld oder mit gedrückter Strg-Taste mehrere Felder, um ihnen einen Einsatztyp zuzuweisen.", 900, 894)));

        /// <summary>
        /// Bezeichnung für DoubleCasementTypes
        /// </summary>
        public TranslatedText DoubleCasementTypesText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Stulptypauswahl", 900, 362));

        /// <summary>
        /// Quelle und Inhalt der Stulptyp-Galerie
        /// </summary>
        public RibbonGallery<DoubleCasementType> DoubleCasementTypes { get; } =
            new(true, true);

        /// <summary>
        /// Tooltip für DoubleCasementTypes
        /// </summary>
        public TooltipViewModel DoubleCasementTypesTooltip { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Stulptypauswahl", 900, 362)),
                new TranslatedText(() =>
                    GlobalTranslation.Instance.Tx("Wählen Sie einen Stulptyp. Wählen Sie zwei nebeneinander liegende Felder, um ihnen einen Stulptyp zuzuweisen.", 900, 895)));

        /// <summary>
        /// Bezeichnung für Division
        /// </summary>
        public TranslatedText DivisionText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Aufteilung", 900, 148));

        /// <summary>
        /// Button zum Verbinden von Feldern
        /// </summary>
        public RibbonButtonViewModel ConnectInsertion { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Verbinden", 900, 150)),
                new TooltipViewModel(
                    new TranslatedText(
                            () => GlobalTranslation.Instance.Tx("Verbinden", 900, 81)),
                    new TranslatedText(() =>
                                GlobalTranslation.Instance.Tx("Wählen Sie mit der Maus bei gedrückter Strg-Taste mehrere Felder in der Positionszeichnung aus. Klicken Sie auf die Schaltfläche \"Verbinden\". Die markierten Felder werden zu einer Fläche zusammengefügt.", 900, 83))),
                true, true, false);

        /// <summary>
        /// Button zum Trennen von Feldern
        /// </summary>
        public RibbonButtonViewModel SplitInsertion { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Trennen", 900, 151)),
                new TooltipViewModel(
                    new TranslatedText(
                            () => GlobalTranslation.Instance.Tx("Trennen", 900, 84)),
                    new TranslatedText(() =>
                            GlobalTranslation.Instance.Tx("Um verbundene Felder aufzulösen und die ursprüngliche Feldaufteilung wiederherzustellen, benutzen Sie diese Funktion. Wählen Sie mit der Maus das betreffende Feld in der Positionszeichnung aus und klicken Sie auf die Schaltfläche \"Trennen\".", 900, 86))),
                true, true, false);

        /// <summary>
        /// Bezeichnung für Filling
        /// </summary>
        public TranslatedText FillingText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Verglasung", 900, 365));

        /// <summary>
        /// Button für Glas
        /// </summary>
        public RibbonButtonViewModel FillingGlass { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Glas", 900, 509)),
                new TooltipViewModel(
                    new TranslatedText(
                            () => GlobalTranslation.Instance.Tx("Glas auswählen", 900, 510)),
                    new TranslatedText(() =>
                                GlobalTranslation.Instance.Tx("Wechsel zu einem Glas.", 900, 511))),
                true, true, false);

        /// <summary>
        /// Button für Paneel
        /// </summary>
        public RibbonButtonViewModel FillingPanel { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Paneel", 900, 508)),
                new TooltipViewModel(
                    new TranslatedText(
                            () => GlobalTranslation.Instance.Tx("Paneel auswählen", 900, 512)),
                    new TranslatedText(() =>
                                GlobalTranslation.Instance.Tx("Wechsel zu einem Paneel.", 900, 513))),
                true, true, false);

        /// <summary>
        /// Bezeichnung für Others
        /// </summary>
        public TranslatedText OthersText { get; } =
            new(() => GlobalTranslation.Instance.Tx("Sonstiges", 900, 160));

        /// <summary>
        /// Button zum Kopieren von Einsätzen
        /// </summary>
        public RibbonButtonViewModel CopyInsertionProperties { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Kopieren", 900, 896)),
                new TooltipViewModel(
                    new TranslatedText(
                            () => GlobalTranslation.Instance.Tx("Kopieren", 900, 897)),
                    new TranslatedText(() =>
                            GlobalTranslation.Instance.Tx("Kopiert die Eigenschaften eines Einsatzes. Dies beinhaltet Profilauswahl, Farbe und Einsatztyp.", 900, 898))),
                true, true, false);

        /// <summary>
        /// Button zum Einfügen von Einsätzen
        /// </summary>
        public RibbonButtonViewModel PasteInsertionProperties { get; } =
            new(
                new TranslatedText(
                    () => GlobalTranslation.Instance.Tx("Einfügen", 900, 899)),
                new TooltipViewModel(
                    new TranslatedText(
                        () => GlobalTranslation.Instance.Tx("Einfügen", 900, 900)),
                        new TranslatedText(() =>
                            GlobalTranslation.Instance.Tx("Wendet die zuvor kopierten Eigenschaften auf einen Einsatz an.", 900, 901))),
                true, true, false);

        /// <summary>
        /// Konstruktor
        /// </summary>
        public RibbonPageInsertionViewModel(PerspectiveViewModel perspectiveViewData)
            : base(perspectiveViewData)
        {

        }

        /// <summary>
        /// Sets only IsVisible and never IsEnabled; FillingGlass, FillingPanel and the label texts
        /// are left as they are. Almost every rule starts from "window or door", so a suite with
        /// neither hides every control set here, whatever its double casement or mullion flags say.
        /// Example: a window with no double casement and no mullion shows the sash combo, the
        /// bottom combo, the insertion type gallery, copy and paste, and hides both double casement
        /// controls and connect and split. There is no null check, so a null suiteContent throws on
        /// the first property access.
        /// </summary>
        public override void SetRibbonMode(Database.Model.SuiteContent suiteContent)
        {
            // The sash profile combo needs only a window or a door in the suite.
            SashProfileSource.IsVisible.Value = suiteContent.ContainsWindow || suiteContent.ContainsDoor;
            // The parentheses matter: ContainsDoubleCasement alone is not enough, since the &&
            // also requires a window or a door. Without the grouping, a double casement flag would
            // show the combo even in a suite without any window or door.
            DoubleCasementProfileSource.IsVisible.Value = (suiteContent.ContainsWindow || suiteContent.ContainsDoor) && suiteContent.ContainsDoubleCasement;
            // Uses the same condition as the sash combo, so the sash and bottom profile combos
            // always appear and disappear together.
            BottomProfileSource.IsVisible.Value = suiteContent.ContainsWindow || suiteContent.ContainsDoor;

            // Only the gallery's visibility is set here; the gallery items and their own IsVisible
            // flags are not touched by this method.
            InsertionTypes.IsVisible.Value = suiteContent.ContainsWindow || suiteContent.ContainsDoor;
            // Uses the same expression as the double casement profile combo, so the double
            // casement type gallery and the double casement profile combo are always shown or
            // hidden as a pair.
            DoubleCasementTypes.IsVisible.Value = (suiteContent.ContainsWindow || suiteContent.ContainsDoor) && suiteContent.ContainsDoubleCasement;

            // Connecting fields additionally requires ContainsMullion; a window or door suite
            // without mullions hides this button.
            ConnectInsertion.IsVisible.Value = (suiteContent.ContainsWindow || suiteContent.ContainsDoor) && suiteContent.ContainsMullion;
            // Shares the exact condition of ConnectInsertion, so connect and split are never
            // visible one without the other.
            SplitInsertion.IsVisible.Value = (suiteContent.ContainsWindow || suiteContent.ContainsDoor) && suiteContent.ContainsMullion;

            // Copying insertion properties depends only on the suite containing a window or a
            // door, not on double casement or mullion flags.
            CopyInsertionProperties.IsVisible.Value = suiteContent.ContainsWindow || suiteContent.ContainsDoor;
            // Uses the same condition as CopyInsertionProperties, so paste is visible exactly when
            // copy is, and never without it.
            PasteInsertionProperties.IsVisible.Value = suiteContent.ContainsWindow || suiteContent.ContainsDoor;
        }
    }
}
