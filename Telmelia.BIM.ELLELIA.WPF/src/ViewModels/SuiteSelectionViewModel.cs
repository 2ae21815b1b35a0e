/*
 * Builds the suite tiles for the selection window and filters them by a text entry and by checked
 * parameter values. GenerateItems turns each suite model into a SelectionViewItem and wires its
 * select command to Suite_Selected. Suite_Selected either shows a license message for a locked
 * item or stores the selection and moves on. AllAvailableParameterDefinitions builds the filter
 * tree once, from the parameters in every suite's database, and a check change on any value reruns
 * FilterItems. FilterItems sets item visibility, then UpdateParameterValueDisplayNames recounts
 * the visible suites for each value.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Make suite selection on suite selection window
/// </summary>
public sealed class SuiteSelectionViewModel : SelectionViewModel {
	/// <summary>
	/// Filter tree cache; it stays null until the property getter first runs, and that result is
	/// returned on every later access.
	/// </summary>
	private IReadOnlyList<ParameterDefinitionViewModel<string>>? _allAvailableParameterDefinitions;

	/// <summary>
	/// Gets the branding logo
	/// </summary>
	public byte[]? BrandingLogo { get; }

	/// <summary>
	/// Gets the model
	/// </summary>
	public SuiteSelectionModel Model { get; }


	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="model">The data model</param>
	/// <exception cref="ArgumentNullException"></exception>
	public SuiteSelectionViewModel(SuiteSelectionModel model) : base(new TranslatedText(() => GlobalTranslation.Instance.Tx("Suite Auswahldialog", 900, 62))) {
		Model = model ?? throw new ArgumentNullException(nameof(model));
		// BrandingLogo stays null when the cache yields no image.
		if (model.StartupInformations.BrandingLogo.TryGetImage(out byte[]? logoBytes))
			BrandingLogo = logoBytes;
	}


	/// <summary>
	/// Generates the items for the suite selection view
	/// </summary>
	/// <returns>All systems for selection</returns>
	protected override IEnumerable<SelectionViewItem> GenerateItems() {
		List<SelectionViewItem> items = [];

		// Ordering by relative database file name fixes the tile order whatever the order of the
		// model list. Content keeps the whole selection model, so FilterItems and
		// UpdateParameterValueDisplayNames can cast it back.
		foreach (SuiteDefinitionSelectionModel systemContainerItem in Model.SuiteDefinitionSelectionModels.OrderBy(systemContainerItem => systemContainerItem.SuiteDefinition.DataAccessorContainer.DatabaseFilenameRelative)) {
			SuiteDefinition suiteDefinition = systemContainerItem.SuiteDefinition.Item;

			SelectionViewItem selectionViewItem = new SelectionViewItem {
				Content = systemContainerItem,
				IsVisible = true,
				Name = suiteDefinition.Name,
				IsLocked = systemContainerItem.LockedByLicense,
				ToolTip = suiteDefinition.Name,
				ImageStream = suiteDefinition.CreatePictureStream()
			};
			// The handler reads the item from the command parameter, not from sender.
			selectionViewItem.SelectCommand.OnExecute += Suite_Selected;
			items.Add(selectionViewItem);
		}

		return items;
	}


	/// <summary>
	/// Gets all parameters found in the model which can be used for filtering
	/// </summary>
	public IReadOnlyList<ParameterDefinitionViewModel<string>> AllAvailableParameterDefinitions {
		get {
			if (_allAvailableParameterDefinitions is not null)
				return _allAvailableParameterDefinitions;

			// Names of the values that at least one suite lists as a filter parameter. The check
			// below matches by value name only, not by definition name.
			HashSet<string> availableParameterValues = Model.SuiteDefinitionSelectionModels
				.SelectMany(model => model.SuiteDefinition.Item.FilterParameters)
				.Select(parameter => parameter.Name)
				.ToHashSet(StringComparer.InvariantCulture);

			List<DataAccessorContainerItem<ParameterValue>> parameterValuesSorted = new();

			foreach (SuiteDefinitionSelectionModel systemContainersModel in Model.SuiteDefinitionSelectionModels) {
				DataAccessorContainer dataAccessorContainer = systemContainersModel.SuiteDefinition.DataAccessorContainer;

				// Each value is paired with its container, so the comparer can sort by file
				// timestamp and file name.
				foreach (ParameterValue parameterValue in dataAccessorContainer.DataAccessor.GetParameters().ToList()) {
					DataAccessorContainerItem<ParameterValue> dataAccessorContainerItem = new(dataAccessorContainer, parameterValue);
					parameterValuesSorted.Add(dataAccessorContainerItem);
				}
			}

			// After sorting, newer database files come first. When the same definition/value pair
			// appears in several files, the newest occurrence survives the dedupe below, and
			// definitions appear in the order of their first surviving value.
			parameterValuesSorted.Sort(new ParameterValueComparer());

			HashSet<string> addedCalculationParameterAndValueNames = new(StringComparer.InvariantCulture);
			Dictionary<string, ParameterDefinitionViewModel<string>> calculationParameterDefinitions = new Dictionary<string, ParameterDefinitionViewModel<string>>(StringComparer.InvariantCulture);
			List<ParameterDefinitionViewModel<string>> calculationParametersSorted = new List<ParameterDefinitionViewModel<string>>();

			foreach (ParameterValue parameterValue in parameterValuesSorted.Select(parameterValueSorted => parameterValueSorted.Item)) {
				string valueName = parameterValue.Name;
				string definitionName = parameterValue.ParameterDefinition.Name;

				// With definition "Material" and value "Alu" the key is "Material",
				// Environment.NewLine, "Alu". It drives the dedupe and is also handed to the value
				// view model.
				string parameterAndValueName = definitionName + Environment.NewLine + valueName;

				// HashSet.Add returns false for a pair already seen, which came from a newer or
				// equal-ranked file.
				if (!addedCalculationParameterAndValueNames.Add(parameterAndValueName))
					continue;
				if (!availableParameterValues.Contains(valueName))
					continue;
				// The first value of a definition creates its view model and appends it to the
				// ordered list.
				if (!calculationParameterDefinitions!.TryGetValue(definitionName, out var parameterViewModel)) {
					calculationParameterDefinitions![definitionName] = parameterViewModel = new ParameterDefinitionViewModel<string>(definitionName);
					calculationParametersSorted.Add(parameterViewModel);
				}

				ParameterValueViewModel<string> paraVm = new ParameterValueViewModel<string>(valueName, parameterAndValueName);
				// Checking or unchecking any value re-filters at once with the current text entry.
				paraVm.IsCheckedChanged += (sender, e) => {
					FilterItems(FilterEntry);
				};
				parameterViewModel.AvailableValues.Add(paraVm);
			}

			// Counts are filled in here too, so labels carry numbers before the first filter run.
			UpdateParameterValueDisplayNames(calculationParametersSorted);

			// The assignment stores the cache and returns it in one step.
			return _allAvailableParameterDefinitions = calculationParametersSorted;
		}
	}


	/// <summary>
	/// Filters the system list
	/// </summary>
	/// <param name="filter">Filter</param>
	public override void FilterItems(string filter) {
		// Process all system list items
		foreach (SelectionViewItem item in Items) {

			// Filter check
			bool isVisibleByNameFilter = !string.IsNullOrEmpty(item.Name) && (string.IsNullOrEmpty(filter) || item.Name.ToUpperInvariant().Contains(filter.ToUpperInvariant()));
			// An item passes when Name or ToolTip contains the filter after invariant
			// upper-casing, so "alu" matches "ALU 75". An empty filter passes any item with a
			// non-empty name or tooltip; an item with both empty is always hidden.
			bool isVisibleByToolTipFilter = !string.IsNullOrEmpty(item.ToolTip) && (string.IsNullOrEmpty(filter) || item.ToolTip.ToUpperInvariant().Contains(filter.ToUpperInvariant()));

			// Not matched by the text filter
			if (!(isVisibleByNameFilter || isVisibleByToolTipFilter)) {
				// A text mismatch hides the item without checking parameters.
				item.IsVisible = false;
				continue;
			}

			SuiteDefinitionSelectionModel model = (SuiteDefinitionSelectionModel)item.Content;
			bool isVisibleByParameter = true;

			// Search over all available parameters
			foreach (var definition in AllAvailableParameterDefinitions) {

				// Values checked in filter list
				foreach (var value in definition.AvailableValues) {
					// Unchecked values impose nothing, so with no checked values every
					// text-matching item is visible.
					if (!value.IsChecked)
						continue;

					bool found = false;
					// Checked values combine with AND, even within one definition: checking "Alu"
					// and "Steel" under "Material" shows only suites that list both. Keys are
					// compared with ordinal string.Equals here.
					foreach (var parameterValue in model.SuiteDefinition.Item.FilterParameters) {
						if (parameterValue.ParameterDefinition.Name.Equals(definition.DefinitionKey)
							&& parameterValue.Name.Equals(value.ValueKey))
						{
							found = true;
							break;
						}
					}

					if (!found) {
						isVisibleByParameter = false;
						// This leaves only the value loop; the definition loop keeps running, but
						// nothing sets the flag back to true.
						break;
					}
				}

			}
			item.IsVisible = isVisibleByParameter;
		}

		// Recount after visibility changes, so each value label reflects only the suites now
		// visible.
		UpdateParameterValueDisplayNames(AllAvailableParameterDefinitions);
	}


	/// <summary>
	/// Update the description of all available parameters with the number of entries for this definition + value
	/// </summary>
	/// <param name="parameterDefinitionViewModels">All parameter definitions with there values</param>
	private void UpdateParameterValueDisplayNames(IReadOnlyList<ParameterDefinitionViewModel<string>> parameterDefinitionViewModels) {
		// For each value, counts the filter parameters of visible items that match both the
		// definition key and the value key, so a suite listing the same pair twice counts twice.
		// Work grows as definitions × values × items × parameters.
		foreach (ParameterDefinitionViewModel<string> parameterDefinition in parameterDefinitionViewModels!) {
			foreach (ParameterValueViewModel<string> parameterValue in parameterDefinition.AvailableValues) {
				int visibleItemsWithParameterCount = 0;

				foreach (SelectionViewItem item in Items) {
					if (!item.IsVisible)
						continue;

					SuiteDefinitionSelectionModel model = (SuiteDefinitionSelectionModel)item.Content;
					IReadOnlyList<ParameterValue> parameters = model.SuiteDefinition.Item.FilterParameters;

					foreach (ParameterValue parameter in parameters) {
						if (!parameterDefinition.DefinitionKey.Equals(parameter.ParameterDefinition.Name, StringComparison.InvariantCulture))
							continue;
						if (!parameterValue.ValueKey.Equals(parameter.Name, StringComparison.InvariantCulture))
							continue;

						visibleItemsWithParameterCount++;
					}
				}

				parameterValue.SetDisplayName(visibleItemsWithParameterCount);
			}
		}
	}


	/// <summary>
	/// Selects a suite
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Arguments</param>
	/// <exception cref="InvalidCastException"></exception>
	private void Suite_Selected(object? sender, EventArgs e) {

		// Item cast
		if (((ExecuteRelayCommandEventArgs)e).Parameter is not SelectionViewItem viewItem)
			throw new InvalidCastException();

		// Is locked
		if (viewItem.IsLocked) {
			// Clearing SelectedItem drops any earlier selection. The first message is used when
			// the licensing type is NoLicense, the second for any other type.
			SelectedItem = null;

			string message = Model.StartupInformations.LoginData.LicensingType == LicensingType.NoLicense
				? GlobalTranslation.Instance.Tx("Für die Nutzung dieser Suite ist eine Freischaltung durch den Profilhersteller notwendig. Dieser wurde bereits über Ihre Registrierung informiert.", 900, 915)
				: GlobalTranslation.Instance.Tx("Für die Nutzung dieser Suite ist eine Registrierung erforderlich.", 900, 916);
			string capiton = GlobalTranslation.Instance.Tx("Keine Berechtigung.", 900, 480);

			CustomMessageBox.Show(message, capiton, false);
			// Returning before InvokeOnNext keeps the wizard on this page.
			return;
		}

		// Set before InvokeOnNext, because handlers such as the window's suite handler read
		// SelectedItem.
		SelectedItem = viewItem;
		InvokeOnNext();
	}

	/// <summary>
	/// Orders by newest container timestamp first, then ascending definition Id, value Id and
	/// relative file name. For example, two values from one file with definition Ids 3 and 1 sort 1
	/// first. Null arguments throw instead of being ordered.
	/// </summary>
	private sealed class ParameterValueComparer : IComparer<DataAccessorContainerItem<ParameterValue>> {

		public int Compare(DataAccessorContainerItem<ParameterValue>? x, DataAccessorContainerItem<ParameterValue>? y) {
			if (x is null)
				throw new ArgumentNullException(nameof(x));
			if (y is null)
				throw new ArgumentNullException(nameof(y));

			if (ReferenceEquals(x, y))
				return 0;

			/* Sort descending => newest file first */
			int timestampResult = x.DataAccessorContainer.Timestamp.CompareTo(y.DataAccessorContainer.Timestamp);
			if (timestampResult != 0)
				return -timestampResult;

			int definitionIdResult = x.Item.ParameterDefinition.Id.CompareTo(y.Item.ParameterDefinition.Id);
			if (definitionIdResult != 0)
				return definitionIdResult;

			int valueIdResult = x.Item.Id.CompareTo(y.Item.Id);
			if (valueIdResult != 0)
				return valueIdResult;

			// This is the last tie-breaker. Items equal in all four keys compare as 0, and
			// List.Sort is unstable, so their relative order is not fixed.
			int filenameRelativeResult = string.Compare(x.DataAccessorContainer.DatabaseFilenameRelative, y.DataAccessorContainer.DatabaseFilenameRelative, StringComparison.InvariantCulture);
			if (filenameRelativeResult != 0)
				return filenameRelativeResult;

			return 0; //equal
		}

	}
}
