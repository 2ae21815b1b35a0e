/*
 * Backs the dialog for picking fenestration elements to export or edit. CreateElement turns each
 * Revit fenestration element into a row with a preview image, a preset check state and grouped
 * parameters. Checking or unchecking a row re-evaluates whether the dialog can continue.
 * GetColumns describes the grid columns and how each one sorts. The multi-selection flag decides
 * whether rows get check boxes, whether the checkbox column and the select-all menu appear, and
 * what counts as a valid choice. The export type switches the title, OK button and description
 * text between the export and edit wording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionExportViewModel : ElementSelectionViewModel<ElementSelectionExportElement>
	{
		/// <summary>
		/// When true, rows are checkable, the checkbox column and the Select All/None menu are
		/// offered, and continuing needs at least one checked row. When false, continuing needs a
		/// selected row.
		/// </summary>
		private readonly bool _multiSelection;
		private readonly ParameterDescriptionGroupFactory _parameterDescriptionGroupFactory;
		/// <summary>
		/// Export chooses the export wording; any other value falls through to the edit wording in
		/// every text getter below.
		/// </summary>
		private readonly ElementSelectionExportType _elementExportType;

		public ElementSelectionExportViewModel(bool multiSelection, ParameterDescriptionGroupFactory parameterDescriptionGroupFactory, ElementSelectionExportType elementExportType)
		{
			_multiSelection = multiSelection;
			_parameterDescriptionGroupFactory = parameterDescriptionGroupFactory ?? throw new ArgumentNullException(nameof(parameterDescriptionGroupFactory));
			_elementExportType = elementExportType;
		}

		/// <summary>
		/// Both arguments must be non-null. The row starts checked when the element's id is in
		/// selectedElements, even in single selection where the box is hidden. For example, with
		/// selectedElements [12, 40] and element id 40, the row is created already checked.
		/// </summary>
		public ElementSelectionExportElement CreateElement(IReadOnlyList<int> selectedElements, Core.FenestrationElements.FenestrationElement<Autodesk.Revit.DB.Element> fenestrationElement)
		{
			if (selectedElements == null)
			{
				throw new ArgumentNullException(nameof(selectedElements));
			}

			if (fenestrationElement == null)
			{
				throw new ArgumentNullException(nameof(fenestrationElement));
			}

			// The preview is taken from the element's type, not the instance, at 150 by 150.
			var imageSource = fenestrationElement.Source.GetElementType().GetPreviewImageSource(150, 150);
			var element = new ElementSelectionExportElement(fenestrationElement, imageSource)
			{
				Checkable = _multiSelection,
				Checked = selectedElements.Contains(fenestrationElement.ElementId.Id)
			};

			// Without this handler, toggling a check box would not refresh the continue state, and
			// the OK button could stay disabled or enabled wrongly.
			element.OnCheckedChanged += delegate { SetCanContinue(); };

			// The controller enumerates the element's parameters. The factory groups them, and the
			// groups are appended to the row's existing list.
			var parameterController = new ElementParameterController(fenestrationElement.Source);
			var parameterDescriptionGroups = _parameterDescriptionGroupFactory.CreateFromParameterAccessWrapper(parameterController.ToList());
			element.ParameterDescriptionGroups.AddRange(parameterDescriptionGroups);

			return element;
		}

		/// <summary>
		/// Yielded lazily in display order. The checkbox column comes first and exists only in
		/// multi selection.
		/// </summary>
		protected override IEnumerable<Dialogs.ElementSelection.Templates.ColumnTemplate> GetColumns()
		{
			if (_multiSelection)
			{
				// Sorting uses !Checked as the key, so an ascending sort (false before true) puts
				// checked rows on top.
				yield return new Dialogs.ElementSelection.Templates.CheckBoxColumnTemplate(nameof(ElementSelectionExportElement.Checked))
				{
					OnColumnSortAction = args => SortElementsBy(exportElement => !exportElement.Checked, args.SortDirection)
				};
			}

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.FamilySymbolName))
			{
				Header = GlobalTranslation.Instance.Tx("Symbol", 1000, 110),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FamilySymbolName, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.FamilyName))
			{
				Header = GlobalTranslation.Instance.Tx("Name", 1000, 15),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FamilyName, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.Classification))
			{
				Header = GlobalTranslation.Instance.Tx("Typ", 1000, 19),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Classification, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.Mark))
			{
				Header = GlobalTranslation.Instance.Tx("Markierung", 1000, 405),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Mark, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.TypeMark))
			{
				Header = GlobalTranslation.Instance.Tx("Typenmarkierung", 1000, 406),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.TypeMark, args.SortDirection)
			};

			// The Width and Height columns display the row's Width and Height properties but sort
			// by the fenestration element's ElementWidth and ElementHeight values.
			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.Width))
			{
				Header = GlobalTranslation.Instance.Tx("Breite", 1000, 16),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FenestrationElement.ElementWidth, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.Height))
			{
				Header = GlobalTranslation.Instance.Tx("Höhe", 1000, 17),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.FenestrationElement.ElementHeight, args.SortDirection)
			};

			yield return new Dialogs.ElementSelection.Templates.TextColumnTemplate(nameof(ElementSelectionExportElement.Level))
			{
				Header = GlobalTranslation.Instance.Tx("Level", 1000, 18),
				OnColumnSortAction = args => SortElementsBy(exportElement => exportElement.Level, args.SortDirection)
			};
		}

		/// <summary>
		/// Yields nothing when no row is selected or the selected row is not checkable. The parent
		/// item's action does nothing; only its two children act, checking or unchecking every row.
		/// </summary>
		public override IEnumerable<Dialogs.ElementSelection.Models.ContextMenuItem> ContextMenuItems
		{
			get
			{
				if (SelectedElement?.Checkable != true) yield break;
				var selectItem = new Dialogs.ElementSelection.Models.ContextMenuItem(GlobalTranslation.Instance.Tx("Selektion", 1000, 522), delegate { });
				selectItem.Items.Add(new Dialogs.ElementSelection.Models.ContextMenuItem(GlobalTranslation.Instance.Tx("Alle", 1000, 523), SetAllChecked));
				selectItem.Items.Add(new Dialogs.ElementSelection.Models.ContextMenuItem(GlobalTranslation.Instance.Tx("Keine", 1000, 524), SetAllUnchecked));
				yield return selectItem;
			}
		}

		/// <summary>
		/// With multi selection and no rows, Any returns false, so the dialog cannot continue.
		/// </summary>
		protected override bool GetCanContinue()
		{
			return _multiSelection ? Elements.Any(element => element.Checked) : SelectedElement != null;
		}

		protected override string GetTextTitle()
		{
			return _elementExportType == ElementSelectionExportType.Export
				? GlobalTranslation.Instance.Tx("Element exportieren", 1000, 515)
				: GlobalTranslation.Instance.Tx("Element bearbeiten", 1000, 516);
		}

		/// <summary>
		/// The information title is always empty for this dialog.
		/// </summary>
		protected override string GetTextInformationTitle()
		{
			return string.Empty;
		}

		protected override string GetTextOk()
		{
			return _elementExportType == ElementSelectionExportType.Export
				? GlobalTranslation.Instance.Tx("Export", 1000, 20)
				: GlobalTranslation.Instance.Tx("Bearbeiten", 1000, 293);
		}

		protected override string GetTextCancel()
		{
			return GlobalTranslation.Instance.Tx("Abbrechen", 1000, 21);
		}

		protected override string GetTextDescription()
		{
			return _elementExportType == ElementSelectionExportType.Export
				? GlobalTranslation.Instance.Tx("Bitte selektieren Sie das gewünschte Element für den Export.", 1000, 109)
				: GlobalTranslation.Instance.Tx("Bitte selektieren Sie das gewünschte Element für die Bearbeitung.", 1000, 292);
		}
	}
}
