/*
 * Reads a geometry index XML into a map from each GEOMETRYREFERENCE element's KEY attribute to the
 * PATH attribute of its GEOMETRY child. An instance is built from a string, a stream or an already
 * loaded document, and Read walks the root's matching children, comparing element names
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    public sealed class IndexXmlParser
    {
        private readonly XDocument _document;

        public static IndexXmlParser CreateFrom(string xmlContent)
        {
            if (xmlContent is null)
            {
                throw new ArgumentNullException(nameof(xmlContent));
            }

            return new IndexXmlParser(XDocument.Parse(xmlContent));
        }

        public static IndexXmlParser CreateFrom(Stream xmlStream)
        {
            if (xmlStream is null)
            {
                throw new ArgumentNullException(nameof(xmlStream));
            }

            // Rewinds the stream so loading starts at the beginning even if it was read before,
            // which means the stream must support seeking.
            xmlStream.Position = 0;
            return new IndexXmlParser(XDocument.Load(xmlStream));
        }

        public IndexXmlParser(XDocument document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public Dictionary<string, string> Read()
        {
            var dict = new Dictionary<string, string>();

            var geometryReferences = _document.Root.ElementsCaseInsensitive("GEOMETRYREFERENCE");
            foreach (var geometryReference in geometryReferences)
            {
                var key = geometryReference.GetAttributeOrThrow("KEY").Value;
                var path = geometryReference.ElementCaseInsensitive("GEOMETRY").GetAttributeOrThrow("PATH").Value;

                // Add throws on a repeated KEY, so one duplicate key fails the whole read.
                dict.Add(key, path);
            }

            return dict;
        }
    }
}
