/*
 * Gathers the view state for the ribbon's Start page: translated group headings, ribbon buttons
 * with tooltips, combos, colour slots and the data objects that sit beside several buttons. Nearly
 * all of it comes from property initializers, which run before the base constructor, so the page
 * is fully populated before any argument check happens. The constructor builds the backward and
 * forward version views over one version stack. SetRibbonMode later shows or hides the
 * suite-dependent buttons for the current suite content.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;

public sealed class RibbonPageStartViewModel : RibbonPageViewModel
{
    /// <summary>
    /// Overrides the abstract caption. Each TranslatedText here wraps a delegate that calls
    /// GlobalTranslation, so the lookup happens whenever TranslatedText invokes it rather than once
    /// at construction.
    /// </summary>
    public override TranslatedText Caption { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Start", 900, 147));

    /// <summary>
    /// The four colour slots start with ObservableObject's default content and are never assigned
    /// in this class, so whatever binds to them has to supply the values.
    /// </summary>
    public ObservableObject<ColorItem> BaseColorInside { get; } = new ObservableObject<ColorItem>();

    public ObservableObject<ColorItem> BaseColorOutside { get; } = new ObservableObject<ColorItem>();

    public ObservableObject<ColorItem> InsertionColorOutside { get; } = new ObservableObject<ColorItem>();

    public ObservableObject<ColorItem> InsertionColorInside { get; } = new ObservableObject<ColorItem>();

    /// <summary>
    /// Starts at ColorSelectionLock.Undefined, unlike the colour slots, which get no explicit
    /// initial value.
    /// </summary>
    public ObservableObject<ColorSelectionLock> ColorSelectionLockSource { get; } = new ObservableObject<ColorSelectionLock>(ColorSelectionLock.Undefined);

    public TranslatedText SystemText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("System", 900, 154));

    /// <summary>
    /// Suite selector button; it keeps its own name and image, refreshed through its ApplyFrom
    /// method and not through SetRibbonMode.
    /// </summary>
    public SystemButtonViewModel System { get; } = new SystemButtonViewModel();

    public TranslatedText LiftAndSlideSelectionText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Hebe- und Schiebetür", 900, 902));

    /// <summary>
    /// Every RibbonButtonViewModel here starts enabled, visible and unchecked. Only this one,
    /// LiftAndSlideVariant and GridSize have their visibility changed later, in SetRibbonMode.
    /// </summary>
    public RibbonButtonViewModel LiftAndSlideTemplate { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Vorlage", 900, 903)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Vorlageauswahl", 900, 904)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wählen Sie eine Vorlage für die Hebe- und Schiebetürposition aus.", 900, 905)), null), isEnabled: true, isVisible: true, isChecked: false);

    /// <summary>
    /// Data object kept beside the template button above. This class creates both but never links
    /// them.
    /// </summary>
    public LiftAndSlideTemplateSelectionControlViewModel LiftAndSlideTemplateData { get; } = new LiftAndSlideTemplateSelectionControlViewModel();

    public RibbonButtonViewModel LiftAndSlideVariant { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Variante", 900, 906)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Variantenauswahl", 900, 907)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wählen Sie eine Variante für die gewählte Hebe- und Schiebetürvorlage aus.", 900, 908)), null), isEnabled: true, isVisible: true, isChecked: false);

    public LiftAndSlideVariantSelectionControlViewModel LiftAndSlideVariantData { get; } = new LiftAndSlideVariantSelectionControlViewModel();

    public TranslatedText ConstructionText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Aufbau", 900, 909));

    public RibbonButtonViewModel GridSize { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Raster", 900, 149)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Raster", 900, 78)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Verwenden Sie die Rasterfunktion um die Geometrie Ihrer Position anzupassen. Sie können Felder hinzufügen und entfernen.", 900, 80)), null), isEnabled: true, isVisible: true, isChecked: false);

    /// <summary>
    /// Kept beside GridSize in the same way, so hiding that button through SetRibbonMode leaves
    /// this object as it is.
    /// </summary>
    public GridSizeControlViewModel GridSizeData { get; } = new GridSizeControlViewModel();

    public TranslatedText ColorsText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Farben", 900, 775));

    /// <summary>
    /// Nothing in this class attaches behaviour to this command or invokes it.
    /// </summary>
    public RelayCommand ShowColorSelection { get; } = new RelayCommand();

    public TranslatedText ModeText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Modus", 900, 153));

    /// <summary>
    /// Starts false, and nothing in this class changes it.
    /// </summary>
    public ObservableObject<bool> ShowModePageGroup { get; } = new ObservableObject<bool>(value: false);

    public RibbonButtonViewModel AbortProgress { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Abbrechen", 900, 364)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Verwerfen", 900, 384)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Verwerfen Sie die aktuelle Konstruktion.", 900, 385)), null), isEnabled: true, isVisible: true, isChecked: false);

    public RibbonButtonViewModel AcceptProgress { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Übernehmen", 900, 363)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Übernehmen", 900, 382)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Übernehmen Sie die aktuelle Konstruktion.", 900, 383)), null), isEnabled: true, isVisible: true, isChecked: false);

    public TranslatedText MainElementText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Grundelement", 900, 155));

    /// <summary>
    /// FillingSource and BaseProfileSource are only constructed here; this class neither adds their
    /// items nor reads their selection.
    /// </summary>
    public RibbonCombo<FillingAssignmentItem> FillingSource { get; } = new RibbonCombo<FillingAssignmentItem>(new TranslatedText(() => GlobalTranslation.Instance.Tx("Verglasung", 900, 365)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Glasauswahl", 900, 72)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wählen Sie mit der \"Glasauswahl\" die Glasstärke für die Position. Der U-Wert wird automatisch basierend auf Ihrer Auswahl ermittelt.", 900, 74)), null), true, true);

    public RibbonCombo<ProfileSelectionItem<int>> BaseProfileSource { get; } = new RibbonCombo<ProfileSelectionItem<int>>(new TranslatedText(() => GlobalTranslation.Instance.Tx("Profil", 900, 639)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Grundprofil", 900, 75)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wählen Sie mit der Maus ein Profil oder mit gedrückter Strg-Taste mehrere Profile in der Positionszeichnung aus. Unter \"Grundelement\" bestimmen Sie das Grundprofil für die Position.", 900, 77)), null), true, true);

    public TranslatedText EditText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Bearbeiten", 900, 157));

    /// <summary>
    /// Backward and forward step buttons; the matching version views are VersionStepBackwardData
    /// and VersionStepForwardData, built in the constructor.
    /// </summary>
    public RibbonButtonViewModel VersionStepBackward { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Rückgängig", 900, 158)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Rückgängig", 900, 102)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wenn Sie eine Aktion schrittweise rückgängig machen wollen, klicken Sie auf die Schaltfläche \"Rückgängig\". Durch den rechten Pfeil öffnen Sie die Versionsübersicht.", 900, 951)), null), isEnabled: true, isVisible: true, isChecked: false);

    public RibbonButtonViewModel VersionStepForward { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Wiederherstellen", 900, 159)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Wiederherstellen", 900, 105)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wenn Sie eine Aktion wiederherstellen möchten, die Sie zuvor rückgängig gemacht haben, klicken Sie auf die Schaltfläche \"Wiederherstellen\". Durch den rechten Pfeil öffnen Sie die Versionsübersicht.", 900, 952)), null), isEnabled: true, isVisible: true, isChecked: false);

    public RibbonButtonViewModel EditElevationInformation { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Informationen", 900, 911)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Informationen", 900, 912)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Hier können Sie grundlegende Positionsinformationen hinterlegen. Dazu zählen Name, Kurzbeschreibung und Kommentar.", 900, 913)), null), isEnabled: true, isVisible: true, isChecked: false);

    public RibbonButtonViewModel EditWallSection { get; } = new RibbonButtonViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Wandanschluss", 900, 163)), new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Wandanschluss", 900, 114)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wenn Sie der Position einen Wandanschluss mitgeben wollen, klicken Sie auf die Schaltfläche \"Wandanschluss\".", 900, 116)), null), isEnabled: true, isVisible: true, isChecked: false);

    public TranslatedText ElevationPropertiesText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Positionseigenschaften", 900, 910));

    /// <summary>
    /// Tooltips with no owning button in this class. Each passes null as its third argument, as
    /// every tooltip here does.
    /// </summary>
    public TooltipViewModel TooltipInfoData { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Informationen", 900, 500)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Öffnet den Dialog zum Anzeigen der Version.", 900, 501)), null);

    public TooltipViewModel TooltipLogoutData { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Logout", 900, 311)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Loggt den aktuellen Benutzer aus und schließt die Applikation. Beim erneuten Starten der Applikation wird die Anmeldemaske aufgerufen.", 900, 482)), null);

    public TooltipViewModel TooltipStepSizeInfo { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Schrittweite", 900, 515)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Wählen Sie eine der aufgelisteten Schritte aus.", 900, 516)), null);

    public TooltipViewModel TooltipOpenFileInfo { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Datei öffnen", 900, 559)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Vorhandene .ELLELIA-Datei öffnen.", 900, 560)), null);

    public TooltipViewModel TooltipSaveAsFileInfo { get; } = new TooltipViewModel(new TranslatedText(() => GlobalTranslation.Instance.Tx("Speichern unter", 900, 561)), new TranslatedText(() => GlobalTranslation.Instance.Tx("Position speichern als .ELLELIA-Datei.", 900, 562)), null);

    /// <summary>
    /// Initializers have already run and the base constructor has checked perspectiveViewData
    /// before this body starts. So if both arguments are null, the exception names
    /// perspectiveViewData.
    /// </summary>
    public RibbonPageStartViewModel(VersionStack<string> versionStack, PerspectiveViewModel perspectiveViewData)
        : base(perspectiveViewData)
    {
        // Checked before either version view is built, so a null stack never reaches
        // CreateBackward or CreateForward.
        if (versionStack == null)
        {
            throw new ArgumentNullException(nameof(versionStack));
        }
        // Both views are created from the same versionStack instance, so they work over one shared
        // stack object rather than two separate ones.
        VersionStepBackwardData = VersionControlViewModel.CreateBackward(versionStack);
        VersionStepForwardData = VersionControlViewModel.CreateForward(versionStack);
    }

    /// <summary>
    /// Get-only and assigned once in the constructor, so both stay tied to the stack passed at
    /// construction for the page's whole lifetime.
    /// </summary>
    public VersionControlViewModel VersionStepBackwardData { get; }

    public VersionControlViewModel VersionStepForwardData { get; }

    /// <summary>
    /// Touches only the visibility of three buttons and overwrites it on each call, so a later call
    /// with new content fully replaces the earlier result. Other buttons, combos and flags are left
    /// unchanged.
    /// </summary>
    public override void SetRibbonMode(SuiteContent suiteContent)
    {
        // Both lift-and-slide buttons follow the same flag, so they are always shown or hidden
        // together.
        LiftAndSlideTemplate.IsVisible.Value = suiteContent.ContainsLiftAndSlide;
        LiftAndSlideVariant.IsVisible.Value = suiteContent.ContainsLiftAndSlide;
        // Needs a window or a door, plus a mullion. Window true and mullion true gives visible;
        // window true and mullion false gives hidden; a door alone with a mullion also gives
        // visible.
        GridSize.IsVisible.Value = (suiteContent.ContainsWindow || suiteContent.ContainsDoor) && suiteContent.ContainsMullion;
    }
}
