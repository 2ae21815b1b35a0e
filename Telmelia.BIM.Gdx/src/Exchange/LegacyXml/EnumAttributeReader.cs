using System;
using System.Xml.Linq;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    public static class EnumAttributeReader
    {
        /// <summary>
        /// Gets the enum value specified in the <paramref name="attribute"/>. If the given enum value is not recognised, or if the <paramref name="attribute"/> is null, the <paramref name="defaultValue"/> is returned.
        /// </summary>
        /// <param name="attribute">The attribute to get the enum value from.</param>
        /// <param name="defaultValue">The default value to return in case the attribute's value is unrecognised.</param>
        /// <typeparam name="T">The enum type to parse.</typeparam>
        /// <returns>The enum value in the <paramref name="attribute"/> or the <paramref name="defaultValue"/>.</returns>
        public static T GetFromAttribute<T>(XAttribute attribute, T defaultValue)
            where T : struct
        {
            if (attribute is null)
            {
                return defaultValue;
            }

            if (!Enum.TryParse(attribute.Value, false, out T enumValue))
            {
                return defaultValue;
            }

            // Rejects values that parse but are not named members, such as plain numbers like
            // "42".
            return !Enum.IsDefined(typeof(T), enumValue) ? defaultValue : enumValue;
        }
    }
}
