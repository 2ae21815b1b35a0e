// Stand-in for the Autodesk Revit API (not the real library): type identifiers of specs (data types) and parameter
// groups, their labels, and formatting of values for display.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    /// <summary>Identifies a spec (data type) or a parameter group by a type id string; equal ids are equal.</summary>
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        internal ForgeTypeId() : this(string.Empty)
        {
        }

        /// <summary>
        /// Both constructors are internal in this stub, while Revit's ForgeTypeId constructors are
        /// public, so code built against it can only use the predefined ids.
        /// </summary>
        internal ForgeTypeId(string typeId)
        {
            TypeId = typeId ?? string.Empty;
        }

        internal string TypeId { get; }

        public bool Empty() => TypeId.Length == 0;

        public bool Equals(ForgeTypeId other) => other is object && TypeId == other.TypeId;

        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);

        public override int GetHashCode() => TypeId.GetHashCode();

        public static bool operator ==(ForgeTypeId left, ForgeTypeId right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(ForgeTypeId left, ForgeTypeId right) => !(left == right);

        public override string ToString() => TypeId;
    }

    /// <summary>Data types of parameters.</summary>
    public static class SpecTypeId
    {
        public static ForgeTypeId Length { get; } = new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
        public static ForgeTypeId Area { get; } = new ForgeTypeId("autodesk.spec.aec:area-2.0.0");
        public static ForgeTypeId Angle { get; } = new ForgeTypeId("autodesk.spec.aec:angle-2.0.0");
        public static ForgeTypeId Number { get; } = new ForgeTypeId("autodesk.spec.aec:number-2.0.0");

        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
        }

        public static class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }

        public static class Boolean
        {
            public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }
    }

    /// <summary>Groups parameters are shown under.</summary>
    public static class GroupTypeId
    {
        public static ForgeTypeId IdentityData { get; } = new ForgeTypeId("autodesk.parameter.group:identityData-1.0.0");
        public static ForgeTypeId Data { get; } = new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
        public static ForgeTypeId Geometry { get; } = new ForgeTypeId("autodesk.parameter.group:geometry-1.0.0");
        public static ForgeTypeId Constraints { get; } = new ForgeTypeId("autodesk.parameter.group:constraints-1.0.0");
        public static ForgeTypeId Construction { get; } = new ForgeTypeId("autodesk.parameter.group:construction-1.0.0");

        /// <summary>Parameters not assigned to a group ("Other").</summary>
        internal static ForgeTypeId Invalid { get; } = new ForgeTypeId(string.Empty);
    }

    public static class LabelUtils
    {
        private static readonly Dictionary<ForgeTypeId, string> GroupLabels = new Dictionary<ForgeTypeId, string>
        {
            [GroupTypeId.IdentityData] = "Identity Data",
            [GroupTypeId.Data] = "Data",
            [GroupTypeId.Geometry] = "Dimensions",
            [GroupTypeId.Constraints] = "Constraints",
            [GroupTypeId.Construction] = "Construction",
        };

        public static string GetLabelForGroup(ForgeTypeId groupTypeId)
        {
            if (groupTypeId is null)
                throw new ArgumentNullException(nameof(groupTypeId));

            return GroupLabels.TryGetValue(groupTypeId, out var label) ? label : "Other";
        }
    }

    /// <summary>The display units of a document.</summary>
    public class Units
    {
        public Units(UnitSystem unitSystem)
        {
            UnitSystem = unitSystem;
        }

        internal UnitSystem UnitSystem { get; }
    }

    public static class UnitFormatUtils
    {
        /// <summary>
        /// Formats a value in internal units (feet, square feet, radians) for display: millimetres / square metres
        /// in the metric system, feet / square feet in the imperial one, angles in degrees.
        /// </summary>
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing)
        {
            if (units is null)
                throw new ArgumentNullException(nameof(units));
            if (specTypeId is null)
                throw new ArgumentNullException(nameof(specTypeId));

            // This stub fixes the decimals and unit symbols for each unit system, unlike Revit,
            // which takes them from the format options stored in the Units object.
            var culture = CultureInfo.CurrentCulture;
            var metric = units.UnitSystem == UnitSystem.Metric;

            if (specTypeId == SpecTypeId.Length)
                return metric
                    ? (value * 304.8).ToString("0", culture) + (forEditing ? string.Empty : " mm")
                    : value.ToString("0.00", culture) + "'";

            if (specTypeId == SpecTypeId.Area)
                return metric
                    ? (value * 0.09290304).ToString("0.00", culture) + (forEditing ? string.Empty : " m²")
                    : value.ToString("0.00", culture) + " SF";

            if (specTypeId == SpecTypeId.Angle)
                return (value * 180.0 / Math.PI).ToString("0.00", culture) + "°";

            return value.ToString("0.###", culture);
        }
    }
}
