/*
 * Carries a U-value, spacer length, psi value and area for a group of fillings, and formats each
 * through HeatTransferText. When built by HeatTransferValueCalculator the area is in square metres
 * and the length in metres.
 */
using JetBrains.Annotations;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;

[PublicAPI]
public readonly record struct HeatTransferFillingValue(float UValue, float SpacerLength, float PsiValue, float Area) {
    public float UValue { get; init; } = UValue;
    public float SpacerLength { get; init; } = SpacerLength;
    public float PsiValue { get; init; } = PsiValue;
    public float Area { get; init; } = Area;

    public string UValueText => HeatTransferText.CreateUValueText(UValue);
    public string SpacerLengthText => HeatTransferText.CreateSpacerLengthText(SpacerLength);
    public string PsiValueText => HeatTransferText.CreatePsiValueText(PsiValue);
    public string AreaText => HeatTransferText.CreateAreaText(Area);
}
