/*
 * Settings tab that binds the user settings to the view. It offers a language list made of a
 * default entry plus the supported languages, a toggle for exporting determined U-values, and a
 * choice of opening symbol view. Each control writes its new value straight back into the general
 * settings. A language change also applies the language at once. Initial values are read from the
 * settings before any change handler is attached.
 */
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Core.Translations;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class SettingsViewModel : BackstageTabViewModel
{
    private readonly UserSettings _userSettings;

    public TranslatedText LanguageSelectionText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Sprache", 900, 663));
    public ComboItemSource<LanguageComboBoxItem> LanguageSource { get; } = new();

    public TranslatedText HeatTransferCalculationText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("U-Wert Ermittlung", 900, 745));
    public TranslatedText HeatTransferCalculationEnabledText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Ermittelte U-Werte exportieren", 900, 789));

    public TranslatedText OpeningSymbolViewText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Öffnungsrichtung", 900, 940));
    public TranslatedText HandleBasedEuropeText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("DIN 107 (Europa)", 900, 941));
    public TranslatedText HingeBasedUkText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Bandbasiert (UK)", 900, 942));
    public TranslatedText HandleBasedUsaText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Griffbasiert (USA)", 900, 943));
    public TranslatedText HingeBasedUsaText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Bandbasiert (USA)", 900, 944));
    public TranslatedText HingeBasedAustraliaText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Bandbasiert (Australien)", 900, 945));

    public SettingsViewModel(UserSettings userSettings) : base(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Einstellungen", 900, 659)))
    {
        _userSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
        CreateLanguageSource();

        // The initial value comes from the settings, and every later change is written back
        // through the callback.
        HeatTransferCalculationEnabled = new(userSettings.GeneralSettings.HeatTransferCalculation, OnHeatTransferCalculationEnabledChanged);

        // The setting is stored as an int and cast to SymbolView here. OnOpeningSymbolViewChanged
        // casts it back.
        OpeningSymbolView = new((SymbolView)userSettings.GeneralSettings.OpeningSymbolView, OnOpeningSymbolViewChanged);
    }

    private void OnLanguageItemChanged(object? sender, ObjectInterchangedArguments<LanguageComboBoxItem> languageChangedArguments)
    {
        // The default entry has no CultureInfo, so choosing it stores null and passes null to
        // ApplyLanguage.
        string? languageIso = languageChangedArguments.ReplacingObject.CultureInfo?.Name;
        _userSettings.GeneralSettings.Language = languageIso;
        LanguageSetter.ApplyLanguage(languageIso);
    }

    private void CreateLanguageSource()
    {
        LanguageFileMap translationFileMap = new();

        // The default entry comes first, followed by the supported languages sorted by LCID. The
        // -1 sort key only applies to an entry without a culture.
        List<LanguageComboBoxItem> itemsToAdd = new() { new LanguageComboBoxItem() };
        itemsToAdd.AddRange(translationFileMap.GetSupportedLanguages().Select(cultureInfo => new LanguageComboBoxItem(cultureInfo)).OrderBy(item => item.CultureInfo?.LCID ?? -1).ToList());
        LanguageSource.Items.AddRange(itemsToAdd);

        // With no saved language the current culture is used. A saved name is resolved with
        // GetCultureInfo, which throws CultureNotFoundException for an unknown name.
        System.Globalization.CultureInfo defaultCultureInfo = string.IsNullOrEmpty(_userSettings.GeneralSettings.Language) ?
            System.Globalization.CultureInfo.CurrentCulture : System.Globalization.CultureInfo.GetCultureInfo(_userSettings.GeneralSettings.Language);
        // Languages are matched by LCID among the real language entries. If none matches, for
        // example when the current culture is not supported, the default entry is selected.
        LanguageSource.SelectedItem = LanguageSource.Items.Where(item => !item.IsDefaultLanguage).FirstOrDefault(item => item.CultureInfo!.LCID == defaultCultureInfo.LCID) ?? LanguageSource.Items.FirstOrDefault(item => item.IsDefaultLanguage);
        // The handler is attached after the initial selection, so startup neither rewrites the
        // setting nor reapplies the language.
        LanguageSource.OnSelectedItemChanged += OnLanguageItemChanged;
    }

    public ObservableObject<bool> HeatTransferCalculationEnabled { get; }
    /// <summary>
    /// The new toggle state is stored immediately, with no separate save step here.
    /// </summary>
    private void OnHeatTransferCalculationEnabledChanged(object? sender, ObjectInterchangedArguments<bool> arguments) => _userSettings.GeneralSettings.HeatTransferCalculation = arguments.ReplacingObject;
    public ObservableObject<SymbolView> OpeningSymbolView { get; }
    private void OnOpeningSymbolViewChanged(object? sender, ObjectInterchangedArguments<SymbolView> arguments) => _userSettings.GeneralSettings.OpeningSymbolView = (int)arguments.ReplacingObject;

    public override void OnOpenTab()
    {
        // This method is intentionally left empty because it doesn't require futher implementation
    }

    public override void OnCloseTab()
    {
        // This method is intentionally left empty because it doesn't require futher implementation
    }
}
