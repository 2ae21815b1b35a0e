using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Telmelia.BIM.Shared.Xml
{
    /// <summary>
    /// Extension helpers that turn a missing XML element or attribute into an XmlSchemaException
    /// whose message holds the dotted path of the node searched.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Gets the <see cref="XElement"/> element with the specified <paramref name="name"/> from <paramref name="document"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="document">The <see cref="XDocument"/> with the flattened XML structure</param>
        /// <param name="name">Element name to get from <paramref name="document"/></param>
        public static XElement GetElementOrThrow(
                        this XDocument document,
                        string name)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Element(name) looks only at direct children of the document, so this finds the root
            // element only when its name matches; deeper elements are never searched.
            return document.Element(name)
                   ?? throw new XmlSchemaException($"Expected element '{name}' from '{ReadXmlPath(document)}'");
        }

        /// <summary>
        /// Gets an <see cref="XElement"/> element with the specified <paramref name="name"/> from <paramref name="element"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="element">The <see cref="XElement"/> with the flattened XML structure</param>
        /// <param name="name">Element name to get from <paramref name="element"/></param>
        public static XElement GetElementOrThrow(
                        this XElement element,
                        string name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Only direct children are searched, and the first match wins when several children
            // share the name.
            return element.Element(name)
                   ?? throw new XmlSchemaException($"Expected element '{name}' from '{ReadXmlPath(element)}'");
        }

        /// <summary>
        /// Gets the <see cref="XAttribute"/> attribute with the specified <paramref name="name"/> from <paramref name="element"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="element">The <see cref="XElement"/> with the flattened XML structure</param>
        /// <param name="name">Attribute name to get from <paramref name="element"/></param>
        public static XAttribute GetAttributeOrThrow(
                        this XElement element,
                        string name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A missing attribute throws here, but an attribute that is present with an empty
            // value is returned as it is.
            return element.Attribute(name)
                   ?? throw new XmlSchemaException($"Expected attribute '{name}' from '{ReadXmlPath(element)}'");
        }

        /// <summary>
        /// Reads the flattened XML path from the <paramref name="node"/> to the root/null element
        /// </summary>
        /// <param name="node">The <see cref="XNode"/> the read is starting from</param>
        private static string ReadXmlPath(
                        XNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // Non-element nodes such as the XDocument itself add an empty segment, so a path built
            // from a document starts with an empty name followed by a dot.
            var currentElementName = (node as XElement)?.Name.LocalName ?? string.Empty;

            if (node.Parent == null)
            {
                return currentElementName;
            }

            // The path is built from the root down, for example "root.section.item", with one
            // recursion step for each level of depth.
            return ReadXmlPath(node.Parent) + '.' + currentElementName;
        }

        /// <summary>
        /// Gets the <see cref="XmlElement"/> element with the specified <paramref name="name"/> from <paramref name="document"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="document">The <see cref="XmlDocument"/> with the flattened XML structure</param>
        /// <param name="name">Element name to get from <paramref name="document"/></param>
        public static XmlElement GetElementOrThrow(
                        this XmlDocument document,
                        string name)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The XmlDocument indexer returns the first child element with that name, or null,
            // which is turned into the exception here.
            return document[name] ?? throw new XmlSchemaException($"Expected element '{name}' from '{ReadXmlPath(document)}'");
        }

        /// <summary>
        /// Gets an <see cref="XmlElement"/> element with the specified <paramref name="name"/> from <paramref name="element"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="element">The <see cref="XmlElement"/> with the flattened XML structure</param>
        /// <param name="name">Element name to get from <paramref name="element"/></param>
        public static XmlElement GetElementOrThrow(
                        this XmlElement element,
                        string name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The indexer matches the qualified name of a direct child element only, so a prefixed
            // name has to be passed with its prefix.
            return element[name] ?? throw new XmlSchemaException($"Expected element '{name}' from '{ReadXmlPath(element)}'");
        }

        /// <summary>
        /// Gets the <see cref="XmlAttribute"/> attribute with the specified <paramref name="name"/> from <paramref name="element"/>, else it throws a <see cref="XmlSchemaException"/> if the element is not found
        /// </summary>
        /// <param name="element">The <see cref="XmlElement"/> with the flattened XML structure</param>
        /// <param name="name">Attribute name to get from <paramref name="element"/></param>
        public static XmlAttribute GetAttributeOrThrow(
                        this XmlElement element,
                        string name)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return element.Attributes[name] ?? throw new XmlSchemaException($"Expected attribute '{name}' from '{ReadXmlPath(element)}'");
        }

        /// <summary>
        /// Reads the flattened XML path from the <paramref name="node"/> to the root/null element
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> the read is starting from</param>
        private static string ReadXmlPath(
                        XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // For an XmlDocument, Name is "#document", so paths built from the DOM begin with
            // "#document." rather than an empty segment.
            var currentElementName = node.Name;

            if (node.ParentNode == null)
            {
                return currentElementName;
            }

            return ReadXmlPath(node.ParentNode) + '.' + currentElementName;
        }

        /// <summary>
        /// Checks, if <paramref name="node"/> has the name <paramref name="name"/>, else throws <see cref="XmlSchemaException"/>
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> to check for</param>
        /// <param name="name">Name to check node <paramref name="node"/> for</param>
        public static void HasNameOrThrow(
                        this XmlNode node,
                        string name)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The comparison ignores case, so "Item" and "ITEM" both pass; this is looser than the
            // exact-case lookups above.
            if (!node.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new XmlSchemaException($"Expected element name '{name}' but got name '{node.Name}'");
            }
        }
    }
}
