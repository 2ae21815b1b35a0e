using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.FamilyGeneration.Template;

namespace Telmelia.BIM.Revit.FamilyGeneration.WorkLoads
{
    /// <summary>The shape and work plane chosen for an elevation, which decide the family templates it can have.</summary>
    public sealed class ElevationWorkSettings
    {
        public ElevationWorkSettings(ElevationShape shape, ElevationWorkPlane plane)
        {
            Shape = shape;
            Plane = plane;
        }

        public ElevationShape Shape { get; }

        public ElevationWorkPlane Plane { get; }

        /// <summary>
        /// The template for a family hosted as <paramref name="hostingBehavior"/>: a free family needs the metric template;
        /// a wall-hosted one the window template, which only an elevation lying in the wall's plane (two-dimensional) can
        /// have. Other hosts have no template (null).
        /// </summary>
        public TemplateType? GetRequiredTemplateType(FamilyHostingBehavior hostingBehavior)
        {
            switch (hostingBehavior)
            {
                case FamilyHostingBehavior.None:
                    return TemplateType.TemplateMetric;
                case FamilyHostingBehavior.Wall when Plane == ElevationWorkPlane.TwoDimensional:
                    return TemplateType.WindowWall;
                default:
                    return null;
            }
        }
    }
}
