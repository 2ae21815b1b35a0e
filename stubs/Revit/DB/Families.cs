// Stand-in for the Autodesk Revit API (not the real library): families, their types (symbols) and instances.
// A family is its category, hosting, parameters and types (its body stays in its family document); an instance is its
// type, host, point and parameters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    /// <summary>A type of element (a family symbol, a wall type, a view type...).</summary>
    public class ElementType : Element
    {
        protected internal ElementType(Document document) : base(document)
        {
            AddBuiltInParameter(BuiltInParameter.ALL_MODEL_TYPE_MARK, "Type Mark", SpecTypeId.String.Text, GroupTypeId.IdentityData, StorageType.String);
        }

        public virtual string FamilyName => string.Empty;

        /// <summary>A preview of the type; the stand-in renders no geometry, so the preview is a blank image of the asked size.</summary>
        public Bitmap GetPreviewImage(Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return null;

            var bitmap = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(System.Drawing.Color.White);

            return bitmap;
        }
    }

    /// <summary>A loadable family: its category, hosting behaviour, parameter definitions and types.</summary>
    public class Family : Element
    {
        private Category _familyCategory;

        internal Family(Document document, string name, Category familyCategory, FamilyHostingBehavior hostingBehavior) : base(document)
        {
            InitializeName(name);
            _familyCategory = familyCategory;
            AddBuiltInParameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR, "Host", SpecTypeId.Int.Integer, GroupTypeId.Constraints, StorageType.Integer, true)
                .Initialize((int)hostingBehavior);
        }

        /// <summary>The category of the family's elements; settable in the family's own document.</summary>
        public Category FamilyCategory
        {
            get => _familyCategory;
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                if (!Document.IsFamilyDocument)
                    throw new Exceptions.InvalidOperationException("The family category can only be set in the family document.");

                var previous = _familyCategory;
                Document.RecordChange(() => _familyCategory = previous);
                _familyCategory = value;
            }
        }

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(symbol => ReferenceEquals(symbol.Family, this)).Select(symbol => symbol.Id));

        internal FamilyHostingBehavior HostingBehavior => (FamilyHostingBehavior)get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR).AsInteger();

        /// <summary>The family document the family was loaded from last (what <see cref="Document.EditFamily"/> opens).</summary>
        internal Document FamilyDocument { get; set; }

        /// <summary>The instance parameters the family defines; every instance gets them.</summary>
        internal List<InternalDefinition> InstanceParameterDefinitions { get; } = new List<InternalDefinition>();
    }

    /// <summary>A type of a family; instances are placed from it once it is activated.</summary>
    public class FamilySymbol : ElementType
    {
        private bool _isActive;

        internal FamilySymbol(Document document, Family family, string name) : base(document)
        {
            Family = family ?? throw new ArgumentNullException(nameof(family));
            InitializeName(name);
            Category = family.FamilyCategory;
        }

        public Family Family { get; }

        public override string FamilyName => Family.Name;

        internal bool IsActive => _isActive;

        /// <summary>Makes the symbol ready for placement (needs an open transaction).</summary>
        public void Activate()
        {
            if (_isActive)
                return;

            Document.RecordChange(() => _isActive = false);
            _isActive = true;
        }

        /// <summary>The values new instances of this type start with, by parameter name.</summary>
        internal Dictionary<string, object> InstanceDefaults { get; } = new Dictionary<string, object>();
    }

    /// <summary>A placed instance of a family symbol.</summary>
    public class FamilyInstance : Element
    {
        private FamilySymbol _symbol;
        private readonly XYZ _facing;
        private bool _facingFlipped;

        internal FamilyInstance(Document document, FamilySymbol symbol, XYZ point, Element host, Level level, StructuralType structuralType) : base(document)
        {
            _symbol = symbol;
            Host = host;
            StructuralType = structuralType;
            Category = symbol.Family.FamilyCategory;
            Location = new LocationPoint(point);
            LevelId = level?.Id ?? ElementId.InvalidElementId;
            InitializeName(symbol.Name);
            _facing = host is Wall wall && wall.Location is LocationCurve locationCurve && locationCurve.Curve is Line line
                ? new XYZ(-line.Direction.Y, line.Direction.X, 0)
                : XYZ.BasisY;

            AddBuiltInParameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", SpecTypeId.String.Text, GroupTypeId.IdentityData, StorageType.String);
            var builtInCategory = Category?.BuiltInCategory;
            if (builtInCategory == BuiltInCategory.OST_Windows || builtInCategory == BuiltInCategory.OST_Doors)
            {
                AddBuiltInParameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM, "Sill Height", SpecTypeId.Length, GroupTypeId.Constraints, StorageType.Double)
                    .Initialize(point.Z - (level?.Elevation ?? 0));
            }

            AddInstanceParameters(symbol);
        }

        public FamilySymbol Symbol => _symbol;

        public Element Host { get; }

        public StructuralType StructuralType { get; }

        public XYZ FacingOrientation => _facingFlipped ? new XYZ(-_facing.X, -_facing.Y, -_facing.Z) : _facing;

        public bool flipFacing()
        {
            Document.RecordChange(() => _facingFlipped = !_facingFlipped);
            _facingFlipped = !_facingFlipped;
            return true;
        }

        public override ElementId GetTypeId() => _symbol.Id;

        /// <summary>The symbols of families with the same category and hosting behaviour.</summary>
        public override ICollection<ElementId> GetValidTypes() =>
            Document.Elements.OfType<FamilySymbol>()
                .Where(symbol => symbol.Family.FamilyCategory?.BuiltInCategory == _symbol.Family.FamilyCategory?.BuiltInCategory &&
                                 symbol.Family.HostingBehavior == _symbol.Family.HostingBehavior)
                .Select(symbol => symbol.Id)
                .ToList();

        public override ElementId ChangeTypeId(ElementId typeId)
        {
            if (!(Document.GetElement(typeId) is FamilySymbol symbol) || !GetValidTypes().Contains(typeId))
                throw new Exceptions.ArgumentException($"The type {typeId} is not valid for the instance {Id}.");

            var previous = _symbol;
            Document.RecordChange(() => _symbol = previous);
            _symbol = symbol;
            AddInstanceParameters(symbol);
            return Id;
        }

        private void AddInstanceParameters(FamilySymbol symbol)
        {
            foreach (var definition in symbol.Family.InstanceParameterDefinitions)
            {
                if (LookupParameter(definition.Name) != null)
                    continue;

                var parameter = AddParameter(definition, FamilyManager.GetStorageType(definition.GetDataType()), false,
                    Document.GetParameterId(definition.Name));
                if (symbol.InstanceDefaults.TryGetValue(definition.Name, out var value))
                    parameter.Initialize(value);
            }
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>Creates elements in a document (Document.Create).</summary>
    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document)
        {
            _document = document;
        }

        /// <summary>Draws <paramref name="geometryCurve"/> (a line or an arc) as a detail curve into <paramref name="view"/>.</summary>
        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            if (view is null)
                throw new ArgumentNullException(nameof(view));
            if (!ReferenceEquals(view.Document, _document) || view.ViewType == ViewType.ThreeD || view.ViewType == ViewType.Schedule)
                throw new Exceptions.ArgumentException($"Detail curves cannot be drawn into the view {view.Id}.");

            var curve = new DetailCurve(view, geometryCurve ?? throw new ArgumentNullException(nameof(geometryCurve)));
            _document.AddElement(curve);
            return curve;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            Place(location, symbol, host, level, structuralType);

        private FamilyInstance Place(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));
            if (symbol is null)
                throw new ArgumentNullException(nameof(symbol));
            if (!ReferenceEquals(symbol.Document, _document))
                throw new Exceptions.ArgumentException("The symbol belongs to another document.");
            if (!symbol.IsActive)
                throw new Exceptions.ArgumentException($"The symbol '{symbol.Name}' is not active.");

            if (symbol.Family.HostingBehavior == FamilyHostingBehavior.Wall && !(host is Wall))
                throw new Exceptions.ArgumentException($"The family '{symbol.FamilyName}' must be placed in a wall.");

            var instance = new FamilyInstance(_document, symbol, location, host, level, structuralType);
            _document.AddElement(instance);
            return instance;
        }
    }
}
