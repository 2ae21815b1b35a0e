// Replacement for netDxf's DimensionStyle (not the real netDxf library): a DIMSTYLE table record.
using System;

namespace netDxf.Tables
{
    public sealed class DimensionStyle
    {
        public DimensionStyle(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            Name = name;
        }

        public string Name { get; }

        /// <summary>DIMASZ: size of the arrow heads.</summary>
        public double ArrowSize { get; set; } = 0.18;

        /// <summary>DIMTXT: height of the measurement text.</summary>
        public double TextHeight { get; set; } = 0.18;

        /// <summary>DIMGAP: distance between the measurement text and the dimension line.</summary>
        public double TextOffset { get; set; } = 0.09;

        /// <summary>DIMEXO: offset of the extension lines from the measured points.</summary>
        public double ExtLineOffset { get; set; } = 0.0625;

        /// <summary>DIMEXE: extension of the extension lines beyond the dimension line.</summary>
        public double ExtLineExtend { get; set; } = 0.18;

        /// <summary>DIMDEC: decimal places of the measurement.</summary>
        public short LengthPrecision { get; set; } = 4;

        /// <summary>DIMDSEP: decimal separator of the measurement.</summary>
        public char DecimalSeparator { get; set; } = '.';

        public TextStyle TextStyle { get; set; } = TextStyle.Default;

        public DimensionStyleTextHorizontalPlacement TextHorizontalPlacement { get; set; } = DimensionStyleTextHorizontalPlacement.Centered;

        public DimensionStyleTextVerticalPlacement TextVerticalPlacement { get; set; } = DimensionStyleTextVerticalPlacement.Centered;

        public static DimensionStyle Default => new DimensionStyle("Standard");

        /// <summary>
        /// The ISO 25 metric style (a new instance on every call): 2.5 arrows and text, 0.625 text gap,
        /// 2 decimal places with a decimal comma.
        /// </summary>
        public static DimensionStyle Iso25 => new DimensionStyle("ISO-25")
        {
            ArrowSize = 2.5,
            TextHeight = 2.5,
            TextOffset = 0.625,
            ExtLineOffset = 0.625,
            ExtLineExtend = 1.25,
            LengthPrecision = 2,
            DecimalSeparator = ',',
        };
    }
}
