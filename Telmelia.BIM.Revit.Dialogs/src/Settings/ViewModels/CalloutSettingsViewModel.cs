/*
 * Exposes the drafting view options of the settings dialog: localized label texts plus three flags
 * that read and write EnvironmentSettings values and raise PropertyChanged under the view model's
 * own names. The group title is a fixed localized caption.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;

public sealed class CalloutSettingsViewModel : PartialSettingsViewModel
{
	public CalloutSettingsViewModel(EnvironmentSettings environmentSettings)
		: base(environmentSettings)
	{
		GroupTitle = TranslationSingleton.Instance.Tx("Zeichenansicht", 1000, 497);
	}

	public string CalloutCreateDraftingViewText => TranslationSingleton.Instance.Tx("Positionsansicht inklusive Schnitte erstellen", 1000, 462);

	public string CalloutGlazingText => TranslationSingleton.Instance.Tx("Glasdarstellung", 1000, 463);

	public string CalloutShowSplitGlazingText => TranslationSingleton.Instance.Tx("Abgerissen", 1000, 464);

	public string CalloutShowFullGlazingText => TranslationSingleton.Instance.Tx("Vollständig", 1000, 465);

	public string CalloutViewText => TranslationSingleton.Instance.Tx("Ansichtsrichtung", 1000, 466);

	public string CalloutOutsideViewText => TranslationSingleton.Instance.Tx("Außen", 1000, 467);

	public string CalloutInsideViewText => TranslationSingleton.Instance.Tx("Innen", 1000, 468);

	/// <summary>
	/// Maps to CreateDraft under a different name, and the notification uses this name, so bindings
	/// must target this property.
	/// </summary>
	public bool CalloutCreateDraftingView
	{
		get => EnvironmentSettings.CreateDraft;
		set
		{
			EnvironmentSettings.CreateDraft = value;
			OnPropertyChanged(nameof(CalloutCreateDraftingView));
		}
	}

	/// <summary>
	/// Two direction labels share this one flag, so outside and inside can only be its true and
	/// false states.
	/// </summary>
	public bool ShowExteriorPerspective
	{
		get => EnvironmentSettings.ShowDraftExteriorPerspective;
		set
		{
			EnvironmentSettings.ShowDraftExteriorPerspective = value;
			OnPropertyChanged(nameof(ShowExteriorPerspective));
		}
	}

	/// <summary>
	/// The split and full glazing labels likewise share this one flag.
	/// </summary>
	public bool ShowSplitGlazing
	{
		get => EnvironmentSettings.ShowDraftSplitGlazing;
		set
		{
			EnvironmentSettings.ShowDraftSplitGlazing = value;
			OnPropertyChanged(nameof(ShowSplitGlazing));
		}
	}
}
