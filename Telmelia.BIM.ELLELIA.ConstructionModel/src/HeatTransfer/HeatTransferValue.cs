/*
 * Result of HeatTransferValueCalculator: the overall U-value and area, the profile U-value and
 * area, and filling figures for all fillings, for glass only and for panels only.
 */
using JetBrains.Annotations;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;

[PublicAPI]
public readonly record struct HeatTransferValue(
    float UValueTotal,
    float AreaTotal,
    float UValueProfile,
    float AreaProfile,
    HeatTransferFillingValue FillingTotal,
    HeatTransferFillingValue FillingGlass,
    HeatTransferFillingValue FillingPanel)
{
    public float UValueTotal { get; init; } = UValueTotal;
    public float AreaTotal { get; init; } = AreaTotal;
    public float UValueProfile { get; init; } = UValueProfile;
    public float AreaProfile { get; init; } = AreaProfile;

    public HeatTransferFillingValue FillingTotal { get; init; } = FillingTotal;
    public HeatTransferFillingValue FillingGlass { get; init; } = FillingGlass;
    public HeatTransferFillingValue FillingPanel { get; init; } = FillingPanel;

    /// <summary>
    /// UValueText shows the overall value, which includes spacer losses, while UValueProfileText
    /// shows only the profile sections. Both use the same rounding, and the filling values format
    /// themselves.
    /// </summary>
    public string UValueText => HeatTransferText.CreateUValueText(UValueTotal);
    public string AreaTotalText => HeatTransferText.CreateAreaText(AreaTotal);
    public string UValueProfileText => HeatTransferText.CreateUValueText(UValueProfile);
    public string AreaProfileText => HeatTransferText.CreateAreaText(AreaProfile);
}
