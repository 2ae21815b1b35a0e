using JetBrains.Annotations;
using Telmelia.BIM.ELLELIA.Core.Math;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;

[PublicAPI]
public static class HeatTransferText
{
    /// <summary>
    /// Values below 1 keep two decimals and larger values one, always rounded up, e.g. 0.834 gives
    /// 0.84 and 1.23 gives 1.3.
    /// </summary>
    public static string CreateUValueText(float uValue)
    {
        var uSize = uValue < 1.0f ? MathUtils.CeilingRound((double)uValue, 2) : MathUtils.CeilingRound((double)uValue, 1);
        return $"{uSize} W/(m²K)";
    }

    /// <summary>
    /// Lengths, psi values and areas are all rounded up to three decimals.
    /// </summary>
    public static string CreateSpacerLengthText(float spacerLength)
    {
        return $"{MathUtils.CeilingRound((double)spacerLength, 3)} m";
    }

    public static string CreatePsiValueText(float psiValue)
    {
        return $"{MathUtils.CeilingRound((double)psiValue, 3)} W/(m K)";
    }

    public static string CreateAreaText(float area)
    {
        return $"{MathUtils.CeilingRound((double)area, 3)} m²";
    }
}
