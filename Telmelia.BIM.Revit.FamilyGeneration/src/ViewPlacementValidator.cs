using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.Validation;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Which views the plug-in's jobs may work in. Windows and doors are placed where the model is shown and a host
    /// can be clicked (plans, elevations, sections, 3D); they are replaced wherever model elements can be selected;
    /// callouts go into floor plans; the height the user clicks is kept only where height is visible.
    /// Drafting views, schedules, sheets, legends and view templates allow none of it.
    /// </summary>
    public static class ViewPlacementValidator
    {
        public static bool IsElementPlacementAllowed(View view) =>
            ViewTypeValidation.IsUsableViewOf(view, ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.Elevation,
                ViewType.Section, ViewType.Detail, ViewType.ThreeD);

        /// <summary>Replacing needs no click in the view, so the elements may also be selected in a schedule.</summary>
        public static bool IsElementReplacementAllowed(View view) =>
            IsElementPlacementAllowed(view) || ViewTypeValidation.IsUsableViewOf(view, ViewType.Schedule);

        public static bool IsCalloutPlacementAllowed(View view) =>
            ViewTypeValidation.IsUsableViewOf(view, ViewType.FloorPlan) && view is ViewPlan;

        /// <summary>In plans the click gives no height, so placed elements get their sill height from the family type.</summary>
        public static bool IsManualSillHeightAllowed(View view) =>
            ViewTypeValidation.IsUsableViewOf(view, ViewType.Elevation, ViewType.Section, ViewType.Detail, ViewType.ThreeD);
    }
}
