/*
 * Extension helpers for reading XML: child lookup that ignores case in element names, and
 * attribute readers that fall back to a default. Lookups throw on null element or name; missing
 * children or attributes yield null or the default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "File created before analyser was enforced")]
    public static class XElementExtensions
    {
        #region NamesCaseInsensitive

        public static IEnumerable<XElement> ElementsCaseInsensitive(this XElement element, XName name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Compares only local names with invariant culture ignoring case, so namespaces are
            // ignored; only direct children are searched, lazily.
            return from current in element.Elements() where string.Equals(current.Name.LocalName, name.LocalName, StringComparison.InvariantCultureIgnoreCase) select current;
        }

        public static XElement ElementCaseInsensitive(this XElement element, XName name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Returns the first match in document order, or null when no child matches.
            List<XElement> list = element.ElementsCaseInsensitive(name).ToList();
            if (list.Count == 0)
            {
                return null;
            }
            return list[0];
        }
        #endregion

        public static string ParseAttributeString(this XElement element, string attributeName, string defaultValue = null)
        {
            // A missing attribute yields defaultValue, null unless given; a present but empty
            // attribute returns an empty string.
            return element.Attribute(attributeName)?.Value ?? defaultValue;
        }

        public static int ParseAttributeInteger(this XElement element, string attributeName, int defaultValue = 0)
        {
            string value = element.Attribute(attributeName)?.Value;

            // Missing attributes and text that int.TryParse rejects, such as "3.5", "12a" or
            // values beyond the int range, all return defaultValue.
            return ((value != null) && int.TryParse(value, out int result)) ? result : defaultValue;
        }
    }
}
