/*
 * Selection filter that admits only non-null elements that can be collected as fenestration
 * elements and whose drafting-view identifier resolves to a drafting view in the element's own
 * document; every reference is accepted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Telmelia.BIM.Revit.FamilyGeneration;

namespace Telmelia.BIM.Revit.PluginHandler.SelectionFilter
{
	public sealed class DraftingViewSelectionFilter : ISelectionFilter
	{
		public bool AllowElement(Element element)
		{
			return element != null &&
				FenestrationElementCollector.TryCollect(element, out var fenestrationElement) &&
				new DraftingViewController(element.Document).TryGetDraftingView(fenestrationElement.DraftingViewIdentifier, out _);
		}

		public bool AllowReference(Reference reference, XYZ position)
		{
			return true;
		}
	}
}
