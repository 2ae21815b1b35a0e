/*
 * Picks a text form from the value's runtime type and the parameter's data type; null stays null.
 */
using System.Globalization;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>Formats a parameter value the way the user reads it.</summary>
    internal static class ParameterValueFormatter
    {
        internal static string Format(ForgeTypeId dataTypeId, object value, DisplayUnit displayUnit)
        {
            switch (value)
            {
                case null:
                    return null;
                case double number when dataTypeId == SpecTypeId.Length || dataTypeId == SpecTypeId.Area || dataTypeId == SpecTypeId.Angle:
                    // Lengths, areas and angles use Revit's default metric or imperial units, not
                    // in editing form, so the text follows that unit system rather than the
                    // document's units.
                    return UnitFormatUtils.Format(new Units(displayUnit == DisplayUnit.METRIC ? UnitSystem.Metric : UnitSystem.Imperial), dataTypeId, number, false);
                case double number:
                    // At most three decimals in the current culture: 0.12345 becomes 0.123, or
                    // 0,123 under a German culture.
                    return number.ToString("0.###", CultureInfo.CurrentCulture);
                case int flag when dataTypeId == SpecTypeId.Boolean.YesNo:
                    return GenerationTranslation.Tx(flag != 0 ? "Ja" : "Nein");
                case int number:
                    return number.ToString(CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
