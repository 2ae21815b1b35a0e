/*
 * Two Revit selection filters restrict picking to recognised fenestration elements. One accepts
 * those whose drafting view can be found, and the other accepts those that originate from one
 * given elevation Guid. Neither filter rejects any reference.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.FamilyGeneration;

namespace Telmelia.BIM.Revit.PluginHandler.SelectionFilter
{
	public sealed class DraftingViewSelectionFilter : ISelectionFilter
	{
		public bool AllowElement([NotNull] Element element)
		{
			// A null element is rejected instead of throwing. A new DraftingViewController is
			// built from the element's document for each check.
			return element != null &&
			       FenestrationElementCollector.TryCollect(element, out var fenestrationElement) &&
			       new DraftingViewController(element.Document).TryGetDraftingView(fenestrationElement.DraftingViewIdentifier,
			                                                                       out _);
		}

		public bool AllowReference(Reference reference, XYZ position)
		{
			return true;
		}
	}

	public sealed class ElevationGuidSelectionFilter : ISelectionFilter
	{
		private readonly Guid _elevationGuid;

		public ElevationGuidSelectionFilter(Guid elevationGuid)
		{
			_elevationGuid = elevationGuid;
		}

		public bool AllowElement([NotNull] Element element)
		{
			// Unlike DraftingViewSelectionFilter, a null element here throws instead of being
			// rejected.
			if (element is null)
				throw new ArgumentNullException(nameof(element));

			if (!FenestrationElementCollector.TryCollect(element, out var fenestrationElement))
				return false;

			// Elements whose origin is null or of another type are rejected before the Guid
			// comparison.
			if (fenestrationElement.ElementOrigin is not LogiKalElementOrigin elementOrigin)
				return false;

			return elementOrigin.Guid.Equals(_elevationGuid);
		}

		public bool AllowReference(Reference reference, XYZ position)
		{
			return true;
		}
	}
}
