using System.Linq;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Validation
{
    /// <summary>Checks a view against the kinds of views a job may run in.</summary>
    public static class ViewTypeValidation
    {
        /// <summary>True for an existing view (no template) of one of <paramref name="viewTypes"/>.</summary>
        public static bool IsUsableViewOf(View view, params ViewType[] viewTypes) =>
            view != null && view.IsValidObject && !view.IsTemplate && viewTypes.Contains(view.ViewType);
    }
}
