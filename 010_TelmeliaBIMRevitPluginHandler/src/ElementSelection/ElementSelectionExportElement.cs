/*
 * Wraps one fenestration element as a selectable entry for the export dialog and exposes display
 * strings derived from it. Caption shows the family name and Description shows the family-symbol
 * name. When a family identifier is not valid, the type or element identifier name is used
 * instead. Both constructor arguments are required, and a null element or preview image throws
 * ArgumentNullException.
 */
using System;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.IdentifierObjects;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionExportElement : ElementSelectionData
	{
		public ElementSelectionExportElement(FenestrationElement<Element> fenestrationElement, ImageSource previewImage)
		{
			FenestrationElement = fenestrationElement ?? throw new ArgumentNullException(nameof(fenestrationElement));
			PreviewImage = previewImage ?? throw new ArgumentNullException(nameof(previewImage));
		}

		public FenestrationElement<Element> FenestrationElement { get; }

		public string FamilyName => FenestrationElement.FamilyId.IsValid() ? FenestrationElement.FamilyId.Name : FenestrationElement.TypeId.Name;

		public string FamilySymbolName => FenestrationElement.FamilySymbolId.IsValid() ? FenestrationElement.FamilySymbolId.Name : FenestrationElement.ElementId.Name;

		public string Classification => FenestrationElement.Classification.AsDisplayableText();

		/// <summary>
		/// A width of 1 or less, such as 0 or exactly 1, shows the translated "Unbekannt" text.
		/// Larger values are formatted with two decimals in the current culture, so 1.2345 becomes
		/// 1.23. Height follows the same rule.
		/// </summary>
		public string Width => !(FenestrationElement.ElementWidth > 1) ? GlobalTranslation.Instance.Tx("Unbekannt") : FenestrationElement.ElementWidth.ToString("0.00");

		public string Height => !(FenestrationElement.ElementHeight > 1) ? GlobalTranslation.Instance.Tx("Unbekannt") : FenestrationElement.ElementHeight.ToString("0.00");

		public string Level => FenestrationElement.LevelId.Name;

		public string Mark => FenestrationElement.ElementMark;

		public string TypeMark => FenestrationElement.ElementTypeMark;

		public override string Caption => FamilyName;

		public override string Description => FamilySymbolName;

		public override ImageSource PreviewImage { get; }
	}
}
