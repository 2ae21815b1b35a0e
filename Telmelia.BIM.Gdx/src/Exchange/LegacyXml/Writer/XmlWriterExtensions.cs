/*
 * Writes double attributes as invariant-culture text with at most a given number of fractional
 * digits, setting values that AlmostZero judges near zero to 0 first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Writer
{
    public static class XmlWriterExtensions
    {
        public static void WriteAttributeDouble(this XmlWriter writer, string localName, double value)
        {
            WriteAttributeDouble(writer, localName, value, 10);
        }

        public static void WriteAttributeDouble(this XmlWriter writer, string localName, double value, int digits)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // With digits 3, epsilon is 0.001 and the format is "0.###", so 1.23456 writes "1.235"
            // and 2.5 writes "2.5".
            var epsilon = 1 * Math.Pow(10, -digits);
            if (value.AlmostZero(epsilon))
            {
                value = 0;
            }

            var formatString = "0." + string.Concat(Enumerable.Repeat("#", digits));
            writer.WriteAttributeString(localName, value.ToString(formatString, CultureInfo.InvariantCulture));
        }
    }
}
