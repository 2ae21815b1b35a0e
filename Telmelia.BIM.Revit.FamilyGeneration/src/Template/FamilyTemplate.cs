using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;

namespace Telmelia.BIM.Revit.FamilyGeneration.Template
{
    /// <summary>Where the family template of a <see cref="TemplateType"/> is found: Revit's own metric templates.</summary>
    public static class FamilyTemplate
    {
        public static string GetFileName(TemplateType templateType)
        {
            switch (templateType)
            {
                case TemplateType.TemplateMetric:
                    return "Metric Generic Model.rft";
                case TemplateType.WindowWall:
                    return "Metric Window.rft";
                default:
                    throw new ArgumentOutOfRangeException(nameof(templateType), templateType, null);
            }
        }

        /// <summary>The template's path in Revit's family template folder.</summary>
        public static string GetPath(Application application, TemplateType templateType)
        {
            if (application is null)
                throw new ArgumentNullException(nameof(application));

            return Path.Combine(application.FamilyTemplatePath ?? string.Empty, GetFileName(templateType));
        }
    }
}
