/*
 * Backs the element-selection dialog used to export or edit fenestration elements. For each
 * element, CreateElement builds a row holding a preview image, a checked state and groups of
 * user-visible parameters. It hooks each row so that toggling it re-evaluates whether Apply is
 * enabled. The multi-selection flag, fixed at construction, decides whether rows get checkboxes,
 * whether a checkbox column and context menu appear, and whether Apply needs a checked row or just
 * a highlighted one. The export type only switches the title and description texts between export
 * and edit wording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection {
  public sealed class ElementSelectionExportViewModel : ElementSelectionViewModel<ElementSelectionExportElement> {
    /// <summary>
    /// Read by CreateElement, GetColumns and CanContinue, so all three stay in the same single- or
    /// multi-selection mode.
    /// </summary>
    private readonly bool _multiSelection;
    private readonly ParameterDescriptionGroupFactory _parameterDescriptionGroupFactory;
    private readonly ElementSelectionExportType _elementExportType;

    public ElementSelectionExportViewModel(bool multiSelection, ParameterDescriptionGroupFactory parameterDescriptionGroupFactory, ElementSelectionExportType elementExportType) {
      _multiSelection = multiSelection;
      // A null factory fails here rather than on the first CreateElement call.
      _parameterDescriptionGroupFactory = parameterDescriptionGroupFactory ?? throw new ArgumentNullException(nameof(parameterDescriptionGroupFactory));
      _elementExportType = elementExportType;
    }

    /// <summary>
    /// Returns the row without adding it to Elements. The row starts checked when the element's id
    /// appears in selectedElements, e.g. ids [12, 40] mark element 40 as checked.
    /// </summary>
    public ElementSelectionExportElement CreateElement(IReadOnlyList<long> selectedElements, FenestrationElement<Element> fenestrationElement) {
      if (selectedElements == null) {
        throw new ArgumentNullException(nameof(selectedElements));
      }

      if (fenestrationElement == null) {
        throw new ArgumentNullException(nameof(fenestrationElement));
      }

      var symbol = fenestrationElement.Source.GetElementType();
      // Preview of the element's type rather than the instance, rendered at 150 by 150.
      var symbolPreviewImageSource = symbol.GetPreviewImageSource(150, 150);
      // Checked is taken from selectedElements even when Checkable is false in single-selection
      // mode.
      var element = new ElementSelectionExportElement(fenestrationElement, symbolPreviewImageSource) {
        Checkable = _multiSelection,
        Checked = selectedElements.Contains(fenestrationElement.ElementId.Id),
      };
      // Attached after the initializer, so the preset Checked value does not fire it; only later
      // toggles update Apply.
      element.OnCheckedChanged += delegate { Apply.IsEnabled = CanContinue(); };
      // Only parameters flagged UserVisible reach the factory and become description groups.
      var parameters = new ElementParameterController(fenestrationElement.Source, false).GetParameters()
                                                                                        .Where(parameter => parameter.UserVisible)
                                                                                        .ToList();
      var parameterDescriptionGroup = _parameterDescriptionGroupFactory.Create(parameters);
      element.ParameterDescriptionGroups.AddRange(parameterDescriptionGroup);
      return element;
    }

    /// <inheritdoc />
    protected override IEnumerable<ColumnTemplate> GetColumns() {
      if (_multiSelection) {
        // Sorting by !Checked gives checked rows the key false, which orders before true, so an
        // ascending sort lists checked rows first.
        yield return new CheckBoxColumnTemplate(nameof(ElementSelectionExportElement.Checked), null) {
          OnColumnSortAction = args => SortElementsBy(exportElement => !exportElement.Checked, args),
        };
      }

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.FamilySymbolName)) {
        Header = TranslationSingleton.Instance.Tx("Symbol", 0x3e8, 110),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FamilySymbolName, args),
      };

      // The only column marked DefaultColumn.
      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.FamilyName)) {
        Header = TranslationSingleton.Instance.Tx("Name", 0x3e8, 15),
        DefaultColumn = true,
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FamilyName, args),
      };

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.Classification)) {
        Header = TranslationSingleton.Instance.Tx("Typ", 0x3e8, 19),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Classification, args),
      };

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.Mark)) {
        Header = TranslationSingleton.Instance.Tx("Markierung", 0x3e8, 405),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Mark, args),
      };

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.TypeMark)) {
        Header = TranslationSingleton.Instance.Tx("Typenmarkierung", 0x3e8, 406),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.TypeMark, args),
      };

      // Width and Height sort by the fenestration element's ElementWidth and ElementHeight, not by
      // the bound Width and Height properties.
      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.Width)) {
        Header = TranslationSingleton.Instance.Tx("Breite", 0x3e8, 16),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FenestrationElement.ElementWidth, args),
      };

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.Height)) {
        Header = TranslationSingleton.Instance.Tx("Höhe", 0x3e8, 17),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FenestrationElement.ElementHeight, args),
      };

      yield return new TextColumnTemplate(nameof(ElementSelectionExportElement.Level)) {
        Header = TranslationSingleton.Instance.Tx("Level", 0x3e8, 18),
        OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Level, args),
      };
    }

    /// <summary>
    /// In single mode Apply needs a highlighted row. In multi mode it needs at least one checked
    /// row, so an empty list yields false.
    /// </summary>
    private bool CanContinue() {
      if (!_multiSelection) {
        return Elements.SelectedItem != null;
      }

      return Elements.Items.Any(element => element.Checked);
    }

    /// <inheritdoc cref="ElementSelectionViewModel{TElement}.GetContextMenuItems" />
    protected override IEnumerable<ContextMenuItem> GetContextMenuItems() {
      // The pattern is false for both a null selection and a non-checkable row, so
      // single-selection dialogs never show a context menu.
      if (Elements.SelectedItem?.Checkable is not true) {
        yield break;
      }

      yield return GetSelectionContextMenuItem();
    }

    /// <inheritdoc cref="ElementSelectionViewModel{TElement}.GetTextTitle" />
    protected override string GetTextTitle() {
      // Any export type other than Export falls through to the edit wording.
      return _elementExportType switch {
        ElementSelectionExportType.Export => TranslationSingleton.Instance.Tx("Element exportieren", 0x3e8, 515),
        _ => TranslationSingleton.Instance.Tx("Element bearbeiten", 0x3e8, 516),
      };
    }

    /// <inheritdoc cref="ElementSelectionViewModel{TElement}.GetTextInformationTitle" />
    protected override string GetTextInformationTitle() {
      // No information title is shown for this dialog.
      return string.Empty;
    }

    /// <inheritdoc cref="ElementSelectionViewModel{TElement}.GetTextDescription" />
    protected override string GetTextDescription() {
      // Uses the same Export versus other split as GetTextTitle, so title and description always
      // agree.
      return _elementExportType switch {
        ElementSelectionExportType.Export => TranslationSingleton.Instance.Tx("Bitte selektieren Sie das gewünschte Element für den Export.", 0x3e8, 109),
        _ => TranslationSingleton.Instance.Tx("Bitte selektieren Sie das gewünschte Element für die Bearbeitung.", 0x3e8, 292),
      };
    }
  }
}
