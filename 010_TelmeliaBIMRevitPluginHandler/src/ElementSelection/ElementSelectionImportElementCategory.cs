/*
 * Pairs an element classification with its display text and an editable sill height. The sill
 * height is seeded from the value passed in.
 */
using System.Globalization;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionImportElementCategory
	{
		/// <summary>
		/// The limits passed in are 0 and 100000.
		/// </summary>
		public IntegerValueViewModel SillHeight
		{
			get;
		} = new IntegerValueViewModel(0, 100000);

		public ElementSelectionImportElementCategory(ElementClassification classification, int sillHeight)
		{
			Classification = classification;
			DisplayText = classification.AsDisplayableText();
			// The integer is formatted with the invariant culture, so the input text does not
			// depend on the UI culture.
			SillHeight.InputValue = sillHeight.ToString(CultureInfo.InvariantCulture);
		}

		public ElementClassification Classification
		{
			get;
		}

		public string DisplayText
		{
			get;
		}
	}
}
