using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>
    /// How one plug-in parameter looks in Revit: its name, data type, group, whether it belongs to the instance or
    /// to the type, whether the user sees it, and the built-in parameter it stands for (if it is one of Revit's own).
    /// </summary>
    public sealed class UnlinkedParameterDefinition
    {
        public UnlinkedParameterDefinition(UnlinkedParameterDefinitionType type, string name, ForgeTypeId dataTypeId, ForgeTypeId groupTypeId,
            bool isInstance, bool userVisible, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
        {
            Type = type;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            DataTypeId = dataTypeId ?? throw new ArgumentNullException(nameof(dataTypeId));
            GroupTypeId = groupTypeId ?? throw new ArgumentNullException(nameof(groupTypeId));
            IsInstance = isInstance;
            UserVisible = userVisible;
            BuiltInParameter = builtInParameter;
        }

        public UnlinkedParameterDefinitionType Type { get; }

        public string Name { get; }

        public ForgeTypeId DataTypeId { get; }

        public ForgeTypeId GroupTypeId { get; }

        public bool IsInstance { get; }

        public bool UserVisible { get; }

        public BuiltInParameter BuiltInParameter { get; }

        /// <summary>Revit's own parameter: it exists on the element already and is not added to generated families.</summary>
        public bool IsBuiltIn => BuiltInParameter != BuiltInParameter.INVALID;
    }
}
