/*
 * Holds a plug-in parameter value in memory and takes its name, data type, group and visibility
 * from its definition; HasValue means only that the stored object is not null.
 */
using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>A value for one of the plug-in's parameters that is not bound to an element (yet).</summary>
    public sealed class UnlinkedParameter : IParameter
    {
        /// <summary>
        /// Stores whatever object was given, without a check; each typed setter replaces both the
        /// value and its kind.
        /// </summary>
        private object _value;

        public UnlinkedParameter(UnlinkedParameterDefinition definition, object value = null)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));
            _value = value;
        }

        public UnlinkedParameterDefinition Definition { get; }

        public string ParameterName => Definition.Name;

        public ForgeTypeId DataTypeId => Definition.DataTypeId;

        public ForgeTypeId GroupTypeId => Definition.GroupTypeId;

        public bool UserVisible => Definition.UserVisible;

        public bool HasValue => _value != null;

        /// <summary>The value as stored: double, int or string.</summary>
        public object Value => _value;

        public double Double
        {
            // A value of another kind reads as the default and is not converted: an int 5 read as
            // Double gives 0, and a string read as Integer gives 0.
            get => _value is double value ? value : 0d;
            set => _value = value;
        }

        public int Integer
        {
            get => _value is int value ? value : 0;
            set => _value = value;
        }

        public string String
        {
            get => _value as string;
            set => _value = value;
        }

        public ElementId ElementId => ElementId.InvalidElementId;

        public string AsDisplayableValue(DisplayUnit displayUnit) => ParameterValueFormatter.Format(DataTypeId, _value, displayUnit);
    }
}
