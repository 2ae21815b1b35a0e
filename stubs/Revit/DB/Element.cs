// Stand-in for the Autodesk Revit API (not the real library): the base of everything a document holds, with its
// parameters, category and location. Every change goes through the document's open transaction, which records how
// to undo it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private string _name = string.Empty;
        private bool _pinned;
        private Document _document;

        /// <summary>Creates the element in <paramref name="document"/>; the caller adds it with <see cref="Document.AddElement"/>.</summary>
        protected internal Element(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            Id = document.AllocateElementId();
            UniqueId = document.CreateUniqueId(Id);
        }

        public Document Document
        {
            get
            {
                EnsureValid();
                return _document;
            }
        }

        public ElementId Id { get; }

        public string UniqueId { get; }

        public bool IsValidObject { get; internal set; } = true;

        public virtual string Name
        {
            get => _name;
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));

                EnsureValid();
                _document.ValidateName(this, value);
                var previous = _name;
                _document.RecordChange(() => _name = previous);
                _name = value;
            }
        }

        public Category Category { get; protected internal set; }

        public bool Pinned
        {
            get => _pinned;
            set
            {
                EnsureValid();
                var previous = _pinned;
                _document.RecordChange(() => _pinned = previous);
                _pinned = value;
            }
        }

        public Location Location { get; protected internal set; }

        public ElementId LevelId { get; protected internal set; } = ElementId.InvalidElementId;

        /// <summary>The view a view-specific element (like a callout) belongs to.</summary>
        internal ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;

        internal bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            _parameters.FirstOrDefault(parameter => parameter.Definition is InternalDefinition definition &&
                                                    definition.BuiltInParameter == parameterId &&
                                                    parameterId != BuiltInParameter.INVALID);

        public Parameter LookupParameter(string name) => _parameters.FirstOrDefault(parameter => parameter.Definition.Name == name);

        public IList<Parameter> GetOrderedParameters() => _parameters.ToList();

        /// <summary>The element's geometry; null for elements without any.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            // This stub ignores options; Revit uses them to choose the detail level, view and
            // computed references.
            var objects = GetGeometryObjects();
            return objects is null ? null : new GeometryElement(objects);
        }

        internal virtual IReadOnlyList<GeometryObject> GetGeometryObjects() => null;

        public virtual ElementId GetTypeId() => ElementId.InvalidElementId;

        /// <summary>The types this element may be changed to; none for elements without a type.</summary>
        public virtual ICollection<ElementId> GetValidTypes() => new List<ElementId>();

        public virtual ElementId ChangeTypeId(ElementId typeId) =>
            throw new Exceptions.InvalidOperationException($"The type of element {Id} cannot be changed.");

        /// <summary>
        /// Releases nothing in this stub, whereas Revit's Element frees its native resources here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>Gives the element a parameter (used when the stand-in builds elements, e.g. from a loaded family).</summary>
        protected internal Parameter AddParameter(Definition definition, StorageType storageType, bool isReadOnly, ElementId parameterId)
        {
            var parameter = new Parameter(this, definition, storageType, isReadOnly, parameterId);
            _parameters.Add(parameter);
            return parameter;
        }

        protected internal Parameter AddBuiltInParameter(BuiltInParameter builtInParameter, string name, ForgeTypeId dataType,
            ForgeTypeId groupTypeId, StorageType storageType, bool isReadOnly = false)
        {
            return AddParameter(new InternalDefinition(name, dataType, groupTypeId, builtInParameter, true), storageType, isReadOnly,
                new ElementId(builtInParameter));
        }

        /// <summary>Sets the name without the undo record or the unique-name rule (while the element is being built).</summary>
        protected internal void InitializeName(string name)
        {
            _name = name ?? string.Empty;
        }

        protected void EnsureValid()
        {
            if (!IsValidObject)
                throw new Exceptions.InvalidObjectException($"The element {Id} was deleted.");
        }

        public override string ToString() => $"{GetType().Name} {Id} '{_name}'";
    }

    public class Category
    {
        private static readonly Dictionary<BuiltInCategory, string> Names = new Dictionary<BuiltInCategory, string>
        {
            [BuiltInCategory.OST_Walls] = "Walls",
            [BuiltInCategory.OST_Windows] = "Windows",
            [BuiltInCategory.OST_Doors] = "Doors",
            [BuiltInCategory.OST_GenericModel] = "Generic Models",
            [BuiltInCategory.OST_CurtainGrids] = "Curtain Grids",
            [BuiltInCategory.OST_Levels] = "Levels",
            [BuiltInCategory.OST_Views] = "Views",
            [BuiltInCategory.OST_Schedules] = "Schedules",
            [BuiltInCategory.OST_Callouts] = "Callouts",
            [BuiltInCategory.OST_ProjectInformation] = "Project Information",
            [BuiltInCategory.OST_Lines] = "Lines",
        };

        private Category(BuiltInCategory builtInCategory)
        {
            BuiltInCategory = builtInCategory;
            Id = new ElementId(builtInCategory);
            Name = Names.TryGetValue(builtInCategory, out var name) ? name : builtInCategory.ToString();
        }

        public ElementId Id { get; }

        public string Name { get; }

        public BuiltInCategory BuiltInCategory { get; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            return document.GetOrCreateCategory(categoryId, () => new Category(categoryId));
        }

        public static Category GetCategory(Document document, ElementId categoryId) =>
            GetCategory(document, (BuiltInCategory)categoryId.Value);

        public override string ToString() => Name;
    }

    /// <summary>A reference to an element, as picks return it.</summary>
    public class Reference
    {
        public Reference(Element element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            ElementId = element.Id;
        }

        public ElementId ElementId { get; }
    }
}
