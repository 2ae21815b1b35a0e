/*
 * Helpers for forward-only XmlReader parsing. One narrows a reader to the current node's subtree
 * and places it on a named descendant. The other checks that the reader is on an expected start
 * element. Both report a mismatch by throwing XmlException.
 */
using System;
using System.Xml;

namespace Telmelia.BIM.Revit.Core.Extensions
{
    public static class XmlReaderExtensions
    {
        /// <summary>
        /// The returned subtree reader belongs to the caller, who must dispose it. The outer reader
        /// must be on an element for ReadSubtree to work.
        /// </summary>
        public static XmlReader ReadSubtreeToDescendant(this XmlReader reader, string descendantName)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            
            if (descendantName == null)
            {
                throw new ArgumentNullException(nameof(descendantName));
            }

            // reads the subtree and moves to the first childe, else the reader will be left positioned on the parent
            var subtreeReader = reader.ReadSubtree();

            if (subtreeReader.ReadToDescendant(descendantName))
            {
                return subtreeReader;
            }
            
            // On failure the subtree reader is disposed before the exception, so the caller has
            // nothing to clean up. The message takes the node name from the outer reader, which is
            // still on the parent node.
            subtreeReader.Dispose();
            throw new XmlException("Unable to find descendant with name '" + descendantName + "' in node '" +
                                   reader.Name + "'.");
        }
        
        /// <summary>
        /// IsStartElement calls MoveToContent, so this check can move the reader past whitespace,
        /// comments or processing instructions before it tests the node.
        /// </summary>
        public static void ValidateStartElement(this XmlReader reader, string nodeName)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            
            if (nodeName == null)
            {
                throw new ArgumentNullException(nameof(nodeName));
            }
            
            if (!reader.IsStartElement())
            {
                throw new XmlException("Current element of reader is not a start element.");
            }

            // The name comparison is ordinal and case-sensitive, and it uses the qualified name,
            // including any prefix.
            if (!reader.Name.Equals(nodeName))
            {
                throw new XmlException("Found element with name '" + reader.Name + "' but expected '" + nodeName +
                                       "'.");
            }
        }
    }
}
