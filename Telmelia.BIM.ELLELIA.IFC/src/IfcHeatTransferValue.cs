/*
 * Carries the thermal values that the models read for their property and quantity sets. The four
 * values are stored unchecked, so zero or negative numbers pass through.
 */
namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcHeatTransferValue(bool hasCalculatedUValue, double uValue, double areaTotal, double glazingAreaFraction)
    {
        public bool HasCalculatedUValue { get; } = hasCalculatedUValue;

        public double UValue { get; } = uValue;

        public double AreaTotal { get; } = areaTotal;

        public double GlazingAreaFraction { get; } = glazingAreaFraction;
    }
}
