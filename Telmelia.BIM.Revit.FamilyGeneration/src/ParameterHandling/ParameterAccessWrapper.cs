/*
 * Wraps a Revit Parameter behind IParameter. Reads go straight to the parameter in Revit's
 * internal units, writes go through Parameter.Set and turn a false result into an exception, and
 * display text is left to ParameterValueFormatter according to the storage type.
 */
using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>Reads and writes a parameter of a Revit element. Writing needs an open transaction on its document.</summary>
    public sealed class ParameterAccessWrapper : IParameter
    {
        private readonly Parameter _parameter;

        public ParameterAccessWrapper(Parameter parameter, UnlinkedParameterDefinition definition = null)
        {
            _parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            // Definition may be null for a Revit parameter the plug-in does not define;
            // UserVisible then falls back to Revit's own visibility.
            Definition = definition;
        }

        public UnlinkedParameterDefinition Definition { get; }

        public Parameter Parameter => _parameter;

        public string ParameterName => _parameter.Definition.Name;

        public ForgeTypeId DataTypeId => _parameter.Definition.GetDataType();

        public ForgeTypeId GroupTypeId => _parameter.Definition.GetGroupTypeId();

        /// <summary>The plug-in's own hidden parameters are not shown, nor are Revit's hidden ones.</summary>
        public bool UserVisible => Definition?.UserVisible ?? !(_parameter.Definition is InternalDefinition internalDefinition) || internalDefinition.Visible;

        public bool HasValue => _parameter.HasValue;

        public double Double
        {
            get => _parameter.AsDouble();
            // Parameter.Set reports failure by returning false; Set turns that into an
            // InvalidOperationException, so a failed write cannot pass unnoticed.
            set => Set(_parameter.Set(value));
        }

        public int Integer
        {
            get => _parameter.AsInteger();
            set => Set(_parameter.Set(value));
        }

        public string String
        {
            get => _parameter.AsString();
            set => Set(_parameter.Set(value));
        }

        public ElementId ElementId => _parameter.Id;

        public string AsDisplayableValue(DisplayUnit displayUnit)
        {
            if (!_parameter.HasValue)
                return null;

            // Double and integer values are formatted by their data type, strings are returned as
            // stored, and every other storage kind, such as element ids, is left to Revit's
            // AsValueString.
            switch (_parameter.StorageType)
            {
                case StorageType.Double:
                    return ParameterValueFormatter.Format(DataTypeId, _parameter.AsDouble(), displayUnit);
                case StorageType.Integer:
                    return ParameterValueFormatter.Format(DataTypeId, _parameter.AsInteger(), displayUnit);
                case StorageType.String:
                    return _parameter.AsString();
                default:
                    return _parameter.AsValueString();
            }
        }

        private void Set(bool done)
        {
            if (!done)
                throw new InvalidOperationException($"The parameter '{ParameterName}' does not store values of this kind.");
        }
    }
}
