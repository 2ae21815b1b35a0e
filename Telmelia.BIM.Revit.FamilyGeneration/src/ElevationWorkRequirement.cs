using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.FamilyGeneration.Template;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>A family type an elevation needs: its category, its template and its sill height in millimetres.</summary>
    public sealed class ElevationWorkRequirement
    {
        public ElevationWorkRequirement(ElementClassification classification, TemplateType templateType, double sillHeight)
        {
            Classification = classification;
            TemplateType = templateType;
            SillHeight = sillHeight;
        }

        public ElementClassification Classification { get; }

        public TemplateType TemplateType { get; }

        public double SillHeight { get; }
    }
}
