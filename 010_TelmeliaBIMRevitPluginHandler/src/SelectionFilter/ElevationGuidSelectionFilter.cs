/*
 * Selection filter that accepts only fenestration elements with a LogiKal element origin whose
 * Guid equals the one given at construction. Elements that cannot be collected, or that have any
 * other origin, are rejected.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.FamilyGeneration;

namespace Telmelia.BIM.Revit.PluginHandler.SelectionFilter
{
	public sealed class ElevationGuidSelectionFilter : ISelectionFilter
	{
		private readonly Guid _elevationGuid;

		public ElevationGuidSelectionFilter(Guid elevationGuid)
		{
			_elevationGuid = elevationGuid;
		}

		public bool AllowElement(Element element)
		{
			// A null element throws here rather than returning false as the drafting-view filter
			// does.
			if (element == null) throw new ArgumentNullException(nameof(element));

			if (!FenestrationElementCollector.TryCollect(element, out var fenestrationElement))
			{
				return false;
			}

			if (!(fenestrationElement.ElementOrigin is LogiKalElementOrigin logiKalElementOrigin))
			{
				return false;
			}

			return logiKalElementOrigin.Guid.Equals(_elevationGuid);
		}

		public bool AllowReference(Reference reference, XYZ position)
		{
			// Only elements are filtered, so every picked reference passes.
			return true;
		}
	}
}
