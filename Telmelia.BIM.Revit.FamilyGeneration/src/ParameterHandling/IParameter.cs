using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>
    /// A parameter value, either one on a Revit element (<see cref="ParameterAccessWrapper"/>) or one not yet written
    /// anywhere (<see cref="UnlinkedParameter"/>). Lengths are in feet, as Revit keeps them.
    /// </summary>
    public interface IParameter
    {
        /// <summary>The plug-in's definition of the parameter; null for a Revit parameter the plug-in does not define.</summary>
        UnlinkedParameterDefinition Definition { get; }

        string ParameterName { get; }

        ForgeTypeId DataTypeId { get; }

        ForgeTypeId GroupTypeId { get; }

        bool UserVisible { get; }

        bool HasValue { get; }

        double Double { get; set; }

        int Integer { get; set; }

        string String { get; set; }

        /// <summary>The id of the Revit parameter (what schedule fields refer to); invalid for an unlinked value.</summary>
        ElementId ElementId { get; }

        /// <summary>The value as the user reads it in <paramref name="displayUnit"/> (lengths in mm or feet); null without value.</summary>
        string AsDisplayableValue(DisplayUnit displayUnit);
    }
}
