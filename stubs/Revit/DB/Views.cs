// Stand-in for the Autodesk Revit API (not the real library): views (plans, drafting views, schedules), view types
// and reference callouts. Views draw nothing; they carry their type, name and what belongs to them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> _overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        protected internal View(Document document, ViewType viewType, string name) : base(document)
        {
            ViewType = viewType;
            Category = Category.GetCategory(document, viewType == ViewType.Schedule ? BuiltInCategory.OST_Schedules : BuiltInCategory.OST_Views);
            InitializeName(UniqueName(document, viewType, name));
        }

        public ViewType ViewType { get; }

        public bool IsTemplate { get; protected internal set; }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            if (elementId is null || overrideGraphicSettings is null)
                throw new ArgumentNullException(elementId is null ? nameof(elementId) : nameof(overrideGraphicSettings));

            var hadOverrides = _overrides.TryGetValue(elementId, out var previous);
            Document.RecordChange(() =>
            {
                if (hadOverrides)
                    _overrides[elementId] = previous;
                else
                    _overrides.Remove(elementId);
            });
            _overrides[elementId] = overrideGraphicSettings;
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
            _overrides.TryGetValue(elementId, out var overrides) ? overrides : new OverrideGraphicSettings();

        /// <summary>Whether model elements (walls, family instances) show in this kind of view.</summary>
        internal bool ShowsModelElements =>
            ViewType != ViewType.DraftingView && ViewType != ViewType.Schedule && ViewType != ViewType.DrawingSheet &&
            ViewType != ViewType.Legend && ViewType != ViewType.Report && ViewType != ViewType.ProjectBrowser;

        /// <summary>Whether a model element shows in this view (plans show the elements of their level).</summary>
        internal virtual bool Shows(Element element) =>
            element.OwnerViewId == Id ||
            (ShowsModelElements && !element.ViewSpecific && (element is FamilyInstance || element is Wall || element is CurtainGridLine));

        internal static ViewFamilyType GetViewFamilyType(Document document, ElementId viewFamilyTypeId, ViewFamily expected)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            var viewFamilyType = document.GetElement(viewFamilyTypeId) as ViewFamilyType;
            if (viewFamilyType is null || viewFamilyType.ViewFamily != expected &&
                !(expected == ViewFamily.FloorPlan && viewFamilyType.ViewFamily == ViewFamily.CeilingPlan))
                throw new Exceptions.ArgumentException($"viewFamilyTypeId is no view type of the family {expected}.");

            return viewFamilyType;
        }

        private static string UniqueName(Document document, ViewType viewType, string name)
        {
            var existing = new HashSet<string>(document.Elements.OfType<View>().Where(view => view.ViewType == viewType).Select(view => view.Name));
            if (!existing.Contains(name))
                return name;

            var number = 1;
            while (existing.Contains($"{name} {number}"))
                number++;

            return $"{name} {number}";
        }
    }

    public class ViewFamilyType : ElementType
    {
        internal ViewFamilyType(Document document, string name, ViewFamily viewFamily) : base(document)
        {
            InitializeName(name);
            ViewFamily = viewFamily;
        }

        public ViewFamily ViewFamily { get; }
    }

    public class ViewPlan : View
    {
        private ViewPlan(Document document, ViewType viewType, Level level) : base(document, viewType, level.Name)
        {
            GenLevel = level;
            LevelId = level.Id;
        }

        internal Level GenLevel { get; }

        internal override bool Shows(Element element) =>
            element.OwnerViewId == Id || (base.Shows(element) && element.LevelId == GenLevel.Id);

        /// <summary>Creates a floor or ceiling plan of <paramref name="levelId"/>.</summary>
        internal static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            // ViewPlan.Create is internal in this stub, while Revit's ViewPlan.Create is public.
            var viewFamilyType = GetViewFamilyType(document, viewFamilyTypeId, ViewFamily.FloorPlan);
            var level = document.GetElement(levelId) as Level ?? throw new Exceptions.ArgumentException("levelId is no level.");
            var view = new ViewPlan(document, viewFamilyType.ViewFamily == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : ViewType.FloorPlan, level);
            document.AddElement(view);
            return view;
        }
    }

    public class ViewDrafting : View
    {
        private ViewDrafting(Document document) : base(document, ViewType.DraftingView, "Drafting View")
        {
        }

        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
        {
            GetViewFamilyType(document, viewFamilyTypeId, ViewFamily.Drafting);
            var view = new ViewDrafting(document);
            document.AddElement(view);
            return view;
        }
    }

    public class ViewSection : View
    {
        private ViewSection(Document document, ViewType viewType, string name) : base(document, viewType, name)
        {
        }

        /// <summary>
        /// Places a callout in <paramref name="parentViewId"/> between the two corner points that refers to the existing
        /// view <paramref name="viewIdToReference"/> (a drafting or detail view).
        /// </summary>
        public static void CreateReferenceCallout(Document document, ElementId parentViewId, ElementId viewIdToReference, XYZ point1, XYZ point2)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            var parentView = document.GetElement(parentViewId) as View ?? throw new Exceptions.ArgumentException("parentViewId is no view.");
            var referencedView = document.GetElement(viewIdToReference) as View ?? throw new Exceptions.ArgumentException("viewIdToReference is no view.");
            if (!parentView.ShowsModelElements || parentView.ViewType == ViewType.ThreeD)
                throw new Exceptions.ArgumentException($"A callout cannot be placed in a view of the type {parentView.ViewType}.");
            if (referencedView.ViewType != ViewType.DraftingView && referencedView.ViewType != ViewType.Detail)
                throw new Exceptions.ArgumentException("A reference callout refers to a drafting or detail view.");
            if (point1 is null || point2 is null || Math.Abs(point1.X - point2.X) < 1e-9 || Math.Abs(point1.Y - point2.Y) < 1e-9)
                throw new Exceptions.ArgumentException("The callout corners must span an area.");

            document.AddElement(new ReferenceCallout(document, parentView, referencedView));
        }
    }

    /// <summary>Stand-in only: the view reference a reference callout leaves in its parent view (Revit shows it as a callout head).</summary>
    internal class ReferenceCallout : Element
    {
        internal ReferenceCallout(Document document, View parentView, View referencedView) : base(document)
        {
            OwnerViewId = parentView.Id;
            Category = Category.GetCategory(document, BuiltInCategory.OST_Callouts);
            InitializeName(referencedView.Name);
        }
    }

    public class ViewSchedule : View
    {
        private ViewSchedule(Document document, ElementId categoryId)
            : base(document, ViewType.Schedule, $"{Category.GetCategory(document, categoryId).Name} Schedule")
        {
            Definition = new ScheduleDefinition(this, categoryId);
        }

        public ScheduleDefinition Definition { get; }

        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));
            if (categoryId is null)
                throw new ArgumentNullException(nameof(categoryId));

            var schedule = new ViewSchedule(document, categoryId);
            document.AddElement(schedule);
            return schedule;
        }

        /// <summary>
        /// Groups the header cells of the columns <paramref name="left"/> to <paramref name="right"/> under one caption
        /// (the stand-in draws no schedule: it checks the range).
        /// </summary>
        public void GroupHeaders(int top, int left, int bottom, int right, string caption)
        {
            // This stub only checks the column and row range, with bottom not bounded by the
            // schedule, and neither stores nor shows a grouping, unlike Revit, which merges the
            // header cells under the caption.
            if (left < 0 || right < left || right >= Definition.GetFieldCount() || top < 0 || bottom < top)
                throw new Exceptions.ArgumentException("The header range lies outside the schedule.");
        }
    }

    /// <summary>The fields (columns) of a schedule.</summary>
    public class ScheduleDefinition
    {
        private readonly ViewSchedule _schedule;
        private readonly List<ScheduleField> _fields = new List<ScheduleField>();

        internal ScheduleDefinition(ViewSchedule schedule, ElementId categoryId)
        {
            _schedule = schedule;
            CategoryId = categoryId;
        }

        internal ElementId CategoryId { get; }

        /// <summary>One field per parameter the elements of the category (or their types) have.</summary>
        public IList<SchedulableField> GetSchedulableFields()
        {
            // Fields come only from parameters of elements now in the document and of their types,
            // so a category without elements gives an empty list here; Revit lists the category's
            // schedulable parameters whether or not any element exists.
            var result = new List<SchedulableField>();
            var document = _schedule.Document;
            var elements = document.Elements.Where(element => element.Category?.Id == CategoryId && !(element is ElementType)).ToList();
            var types = elements.Select(element => document.GetElement(element.GetTypeId())).Where(type => type != null).Distinct();

            foreach (var parameter in elements.Concat(types).SelectMany(element => element.GetOrderedParameters()))
            {
                if (result.All(field => field.ParameterId != parameter.Id))
                    result.Add(new SchedulableField(parameter.Id));
            }

            return result;
        }

        public ScheduleField AddField(SchedulableField schedulableField)
        {
            if (schedulableField is null)
                throw new ArgumentNullException(nameof(schedulableField));

            // Any non-null schedulable field is accepted and the ScheduleField returned keeps
            // nothing of it, whereas Revit's ScheduleField carries the field's parameter id and
            // heading.
            var field = new ScheduleField();
            _schedule.Document.RecordChange(() => _fields.Remove(field));
            _fields.Add(field);
            return field;
        }

        internal int GetFieldCount() => _fields.Count;
    }

    public class SchedulableField
    {
        internal SchedulableField(ElementId parameterId)
        {
            ParameterId = parameterId;
        }

        public ElementId ParameterId { get; }
    }

    public class ScheduleField
    {
        internal ScheduleField()
        {
        }
    }
}
