// Stand-in for the Autodesk Revit API (not the real library): the Revit application session. A host creates it,
// sets its language and makes documents with NewProjectDocument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The languages Revit runs in.</summary>
    public enum LanguageType
    {
        Unknown = -1,
        English_USA = 0,
        German = 1,
        Spanish = 2,
        French = 3,
        Italian = 4,
        Dutch = 5,
        Chinese_Simplified = 6,
        Chinese_Traditional = 7,
        Japanese = 8,
        Korean = 9,
        Russian = 10,
        Czech = 11,
        Polish = 12,
        Hungarian = 13,
        Brazilian_Portuguese = 14,
        English_GB = 15,
    }

    public class Application
    {
        private readonly List<Document> _documents = new List<Document>();
        private int _familyDocumentCount;

        /// <summary>Stand-in: a host starts a session (Revit does this itself).</summary>
        public Application()
        {
        }

        public LanguageType Language { get; set; } = LanguageType.English_USA;

        public string Username { get; } = Environment.UserName;

        public string VersionBuild { get; } = "24.0.0.0";

        /// <summary>The folder family templates are read from.</summary>
        public string FamilyTemplatePath { get; } = Path.Combine(Path.GetTempPath(), "RevitStandIn", "Family Templates");

        /// <summary>
        /// Creates a project the way Revit's default template does: project information, one level ("Level 1") with
        /// its floor plan as the active view, a basic and a curtain wall type, and one view type per view family.
        /// </summary>
        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            var document = new Document(this, $"Project{_documents.Count(each => !each.IsFamilyDocument) + 1}", false,
                unitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL);

            document.Initialize(() =>
            {
                var projectInfo = new ProjectInfo(document);
                document.AddElement(projectInfo);
                document.ProjectInformation = projectInfo;

                foreach (var (name, viewFamily) in new[]
                         {
                             ("Floor Plan", ViewFamily.FloorPlan), ("Ceiling Plan", ViewFamily.CeilingPlan), ("Drafting View", ViewFamily.Drafting),
                             ("Building Section", ViewFamily.Section), ("Detail View", ViewFamily.Detail), ("Building Elevation", ViewFamily.Elevation),
                             ("3D View", ViewFamily.ThreeDimensional), ("Schedule", ViewFamily.Schedule),
                         })
                {
                    document.AddElement(new ViewFamilyType(document, name, viewFamily));
                }

                document.AddElement(new WallType(document, "Generic - 200mm", WallKind.Basic));
                document.AddElement(new WallType(document, "Curtain Wall 1", WallKind.Curtain));

                var level = Level.Create(document, 0);
                var floorPlanType = document.Elements.OfType<ViewFamilyType>().First(type => type.ViewFamily == ViewFamily.FloorPlan);
                document.SetActiveView(ViewPlan.Create(document, floorPlanType.Id, level.Id));
            });

            _documents.Add(document);
            return document;
        }

        /// <summary>
        /// Creates a family document from a family template (*.rft). The stand-in reads what the template stands for
        /// from its file name, as Revit's own templates are named: "Window" and "Door" templates give wall-hosted
        /// windows and doors, "wall/face/roof/floor/ceiling based" templates give generic models with that host, any
        /// other template a free generic model. Window and door families have Revit's type parameters "Width" and "Height".
        /// </summary>
        public Document NewFamilyDocument(string templateFileName)
        {
            if (string.IsNullOrEmpty(templateFileName))
                throw new ArgumentNullException(nameof(templateFileName));
            if (!string.Equals(Path.GetExtension(templateFileName), ".rft", StringComparison.OrdinalIgnoreCase))
                throw new Exceptions.ArgumentException($"'{templateFileName}' is no family template.");

            var templateName = Path.GetFileNameWithoutExtension(templateFileName).ToLowerInvariant();
            var category = BuiltInCategory.OST_GenericModel;
            var hosting = FamilyHostingBehavior.None;

            if (templateName.Contains("window"))
                (category, hosting) = (BuiltInCategory.OST_Windows, FamilyHostingBehavior.Wall);
            else if (templateName.Contains("door"))
                (category, hosting) = (BuiltInCategory.OST_Doors, FamilyHostingBehavior.Wall);
            else if (templateName.Contains("wall based"))
                hosting = FamilyHostingBehavior.Wall;
            else if (templateName.Contains("face based"))
                hosting = FamilyHostingBehavior.Face;
            else if (templateName.Contains("roof based"))
                hosting = FamilyHostingBehavior.Roof;
            else if (templateName.Contains("floor based"))
                hosting = FamilyHostingBehavior.Floor;
            else if (templateName.Contains("ceiling based"))
                hosting = FamilyHostingBehavior.Ceiling;

            var title = $"Family{++_familyDocumentCount}";
            var document = new Document(this, title, true, DisplayUnit.METRIC);
            document.Initialize(() =>
            {
                var family = new Family(document, title, Category.GetCategory(document, category), hosting);
                document.AddElement(family);
                document.OwnerFamily = family;
                document.FamilyManager = new FamilyManager(document);
                if (category != BuiltInCategory.OST_GenericModel)
                {
                    document.FamilyManager.AddBuiltInParameter(BuiltInParameter.FAMILY_WIDTH_PARAM, "Width", SpecTypeId.Length, GroupTypeId.Geometry);
                    document.FamilyManager.AddBuiltInParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM, "Height", SpecTypeId.Length, GroupTypeId.Geometry);
                }
            });

            _documents.Add(document);
            return document;
        }
    }

    /// <summary>The application as an external application sees it while Revit starts up.</summary>
    public class ControlledApplication
    {
        private readonly Application _application;

        internal ControlledApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public LanguageType Language => _application.Language;
    }
}
