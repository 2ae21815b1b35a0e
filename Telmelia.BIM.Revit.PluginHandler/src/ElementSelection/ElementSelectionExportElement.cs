/*
 * Wraps one collected fenestration element and its preview image as an entry for the element
 * selection dialog, and turns the element's identifiers and measurements into display strings.
 * Caption and Description reuse the family and symbol names. Each of those falls back to another
 * identifier's name when the preferred one is not valid.
 */
using System;
using System.Windows.Media;
using Autodesk.Revit.DB;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionExportElement : ElementSelectionData
	{
		public ElementSelectionExportElement([NotNull] FenestrationElement<Element> fenestrationElement,
		                                     [NotNull] ImageSource previewImage)
		{
			FenestrationElement = fenestrationElement ??
			                      throw new ArgumentNullException(nameof(fenestrationElement));
			PreviewImage = previewImage ?? throw new ArgumentNullException(nameof(previewImage));
		}

		public FenestrationElement<Element> FenestrationElement { get; }
		
		/// <summary>
		/// Uses the family's name when FamilyId is valid and otherwise the type's name, so elements
		/// without a valid family still get a caption.
		/// </summary>
		public string FamilyName =>
			FenestrationElement.FamilyId.IsValid()
				? FenestrationElement.FamilyId.Name
				: FenestrationElement.TypeId.Name;

		/// <summary>
		/// Same fallback pattern as FamilyName: the symbol's name when FamilySymbolId is valid,
		/// otherwise the element's own name.
		/// </summary>
		public string FamilySymbolName =>
			FenestrationElement.FamilySymbolId.IsValid()
				? FenestrationElement.FamilySymbolId.Name
				: FenestrationElement.ElementId.Name;

		public string Classification => EnumTranslation.Get(FenestrationElement.Classification);

		/// <summary>
		/// Widths of 1.0 or less show the translated "unknown" text. For example, 0.5 gives that
		/// text and 1.234 gives "1.23", with the decimal separator taken from the current culture.
		/// </summary>
		public string Width => FenestrationElement.ElementWidth > 1.0d
			? FenestrationElement.ElementWidth.ToString("0.00")
			: TranslationSingleton.Instance.Tx("Unbekannt", 1000, 99, Array.Empty<string>());

		public string Height => FenestrationElement.ElementHeight > 1.0d
			? FenestrationElement.ElementHeight.ToString("0.00")
			: TranslationSingleton.Instance.Tx("Unbekannt", 1000, 99, Array.Empty<string>());

		public string Level => FenestrationElement.LevelId.Name;

		public string Mark => FenestrationElement.ElementMark;

		public string TypeMark => FenestrationElement.ElementTypeMark;

		public override string Caption            => FamilyName;
		public override string Description        => FamilySymbolName;
		public override ImageSource PreviewImage { get; }
	}
}
