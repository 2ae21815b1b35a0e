using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    public static class FilterFactory
    {
        /// <summary>
        /// Passes what may be an elevation: windows, doors and walls (curtain walls among them), either the placed
        /// elements or, with <paramref name="elementTypes"/>, their types.
        /// </summary>
        public static ElementFilter CreateElevationFilter(bool elementTypes)
        {
            var categories = new ElementMulticategoryFilter(new[]
            {
                BuiltInCategory.OST_Windows,
                BuiltInCategory.OST_Doors,
                BuiltInCategory.OST_Walls,
            });

            return new LogicalAndFilter(categories, new ElementIsElementTypeFilter(!elementTypes));
        }
    }
}
