/*
 * Formats heat transfer numbers as text with their unit suffix. U-values are rounded up here, and
 * the others pass through MathUtils.CeilingRound with three digits.
 */
using System.Globalization;
using JetBrains.Annotations;
using Telmelia.BIM.ELLELIA.Core.Math;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;

[PublicAPI]
public static class HeatTransferText
{
    public static string CreateUValueText(float uValue)
    {
        // Rounded up from the float's own digits: widened to double, 1.1f reads 1.1000000238 and rounds up to 1.2.
        var uDigits = decimal.Parse(uValue.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
        // Below 1 the value is rounded up to two decimals, otherwise to one: 0.734 becomes 0.74
        // and 1.23 becomes 1.3.
        var uSize = uValue < 1.0f ? decimal.Ceiling(uDigits * 100) / 100 : decimal.Ceiling(uDigits * 10) / 10;
        return $"{uSize} W/(m²K)";
    }

    public static string CreateSpacerLengthText(float spacerLength)
    {
        return $"{MathUtils.CeilingRound(spacerLength, 3)} m";
    }

    public static string CreatePsiValueText(float psiValue)
    {
        return $"{MathUtils.CeilingRound(psiValue, 3)} W/(m K)";
    }

    public static string CreateAreaText(float area)
    {
        return $"{MathUtils.CeilingRound(area, 3)} m²";
    }
}
