// Stand-in for the Autodesk Revit API (not the real library): parameters and their definitions. A parameter holds
// one value of its storage type; setting it needs an open transaction on its document.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public abstract class Definition
    {
        protected Definition(string name, ForgeTypeId dataType, ForgeTypeId groupTypeId)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            _dataType = dataType ?? new ForgeTypeId();
            _groupTypeId = groupTypeId ?? DB.GroupTypeId.Invalid;
        }

        public string Name { get; }

        private readonly ForgeTypeId _dataType;

        private readonly ForgeTypeId _groupTypeId;

        public ForgeTypeId GetDataType() => _dataType;

        public ForgeTypeId GetGroupTypeId() => _groupTypeId;
    }

    /// <summary>The definition of a built-in parameter or of a parameter a family defines.</summary>
    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, ForgeTypeId dataType, ForgeTypeId groupTypeId, BuiltInParameter builtInParameter, bool visible)
            : base(name, dataType, groupTypeId)
        {
            BuiltInParameter = builtInParameter;
            Visible = visible;
        }

        public BuiltInParameter BuiltInParameter { get; }

        public bool Visible { get; }
    }

    public class Parameter
    {
        private object _value;

        internal Parameter(Element element, Definition definition, StorageType storageType, bool isReadOnly, ElementId id)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            Id = id ?? ElementId.InvalidElementId;
        }

        internal Element Element { get; }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        public bool IsReadOnly { get; }

        /// <summary>The id of the parameter (a built-in parameter's own value, or the document's id for a family parameter name).</summary>
        public ElementId Id { get; }

        public bool HasValue => _value != null;

        public double AsDouble() => _value is double value ? value : 0d;

        public int AsInteger() => _value is int value ? value : 0;

        public string AsString() => _value as string;

        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;

        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    // This stub formats with a Units built from the document's display unit system
                    // alone, unlike Revit, which formats with the document's own Units and their
                    // format options.
                    return HasValue
                        ? UnitFormatUtils.Format(new Units(Element.Document.DisplayUnitSystem == DisplayUnit.METRIC ? UnitSystem.Metric : UnitSystem.Imperial),
                            Definition.GetDataType(), AsDouble(), false)
                        : null;
                case StorageType.Integer:
                    return HasValue ? AsInteger().ToString(CultureInfo.CurrentCulture) : null;
                case StorageType.String:
                    return AsString();
                case StorageType.ElementId:
                    return HasValue ? Element.Document.GetElement(AsElementId())?.Name : null;
                default:
                    return null;
            }
        }

        public bool Set(double value) => SetValue(StorageType.Double, value);

        public bool Set(int value) => SetValue(StorageType.Integer, value);

        public bool Set(string value) => SetValue(StorageType.String, value ?? string.Empty);

        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value ?? ElementId.InvalidElementId);

        private bool SetValue(StorageType storageType, object value)
        {
            if (IsReadOnly)
                throw new Exceptions.InvalidOperationException($"The parameter '{Definition.Name}' is read-only.");

            if (storageType != StorageType)
                return false;

            var previous = _value;
            Element.Document.RecordChange(() => _value = previous);
            _value = value;
            return true;
        }

        /// <summary>Stores a value while the stand-in builds the element (no transaction, no undo).</summary>
        internal void Initialize(object value)
        {
            _value = value;
        }

        internal object RawValue => _value;

        public override string ToString() => $"{Definition.Name} = {_value}";
    }
}
