// Replacement for Xbim.Ifc4.MeasureResource (not the real Xbim library): the IFC4 defined types 020 IFC uses,
// and the SI units a project is initialised with.
using System.Globalization;
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.IO;

namespace Xbim.Ifc4.MeasureResource
{
    /// <summary>
    /// SELECT of the values a property can hold (measures and simple values).
    /// </summary>
    public interface IfcValue : IExpressValueType
    {
    }

    /// <summary>
    /// SELECT of the units a unit assignment can hold.
    /// </summary>
    public interface IfcUnit
    {
    }

    public readonly struct IfcLengthMeasure : IfcValue
    {
        private readonly double _value;

        public IfcLengthMeasure(double value) => _value = value;

        public string ExpressTypeName => nameof(IfcLengthMeasure);

        public string ToStepValue() => Part21Writer.Real(_value);

        public static implicit operator IfcLengthMeasure(double value) => new IfcLengthMeasure(value);

        public static implicit operator double(IfcLengthMeasure value) => value._value;
    }

    public readonly struct IfcPositiveInteger : IfcValue
    {
        private readonly long _value;

        public IfcPositiveInteger(long value) => _value = value;

        public string ExpressTypeName => nameof(IfcPositiveInteger);

        public string ToStepValue() => _value.ToString(CultureInfo.InvariantCulture);

        public static implicit operator IfcPositiveInteger(long value) => new IfcPositiveInteger(value);

        public static implicit operator long(IfcPositiveInteger value) => value._value;
    }

    public readonly struct IfcNormalisedRatioMeasure : IfcValue
    {
        private readonly double _value;

        public IfcNormalisedRatioMeasure(double value) => _value = value;

        public string ExpressTypeName => nameof(IfcNormalisedRatioMeasure);

        public string ToStepValue() => Part21Writer.Real(_value);

        public static implicit operator IfcNormalisedRatioMeasure(double value) => new IfcNormalisedRatioMeasure(value);

        public static implicit operator double(IfcNormalisedRatioMeasure value) => value._value;
    }

    /// <summary>
    /// This stub has no implicit conversions to or from double, so a value needs the constructor,
    /// unlike Xbim, whose measure types convert implicitly.
    /// </summary>
    public readonly struct IfcPositiveRatioMeasure : IfcValue
    {
        private readonly double _value;

        public IfcPositiveRatioMeasure(double value) => _value = value;

        public string ExpressTypeName => nameof(IfcPositiveRatioMeasure);

        public string ToStepValue() => Part21Writer.Real(_value);
    }

    public readonly struct IfcThermalTransmittanceMeasure : IfcValue
    {
        private readonly double _value;

        public IfcThermalTransmittanceMeasure(double value) => _value = value;

        /// <summary>
        /// The value as invariant-culture text, e.g. "1.3".
        /// </summary>
        public IfcThermalTransmittanceMeasure(string value) => _value = double.Parse(value, CultureInfo.InvariantCulture);

        public string ExpressTypeName => nameof(IfcThermalTransmittanceMeasure);

        public string ToStepValue() => Part21Writer.Real(_value);
    }

    /// <summary>
    /// This stub has no implicit conversion from bool, so a value needs the constructor, unlike
    /// Xbim's IfcBoolean, which converts implicitly.
    /// </summary>
    public readonly struct IfcBoolean : IfcValue
    {
        private readonly bool _value;

        public IfcBoolean(bool value) => _value = value;

        public string ExpressTypeName => nameof(IfcBoolean);

        public string ToStepValue() => _value ? ".T." : ".F.";
    }

    [ExpressAttributes("Dimensions=*", "UnitType")]
    public abstract class IfcNamedUnit : PersistEntity, IfcUnit
    {
        public IfcUnitEnum UnitType { get => GetValue<IfcUnitEnum>(); set => SetValue(value); }
    }

    [ExpressAttributes("Prefix", "Name")]
    public sealed class IfcSIUnit : IfcNamedUnit
    {
        public IfcSIPrefix? Prefix { get => GetValue<IfcSIPrefix?>(); set => SetValue(value); }

        public IfcSIUnitName Name { get => GetValue<IfcSIUnitName>(); set => SetValue(value); }
    }

    [ExpressAttributes("Units")]
    public sealed class IfcUnitAssignment : PersistEntity
    {
        public ItemSet<IfcUnit> Units => GetSet<IfcUnit>();
    }
}
