/*
 * Turns a data model into an XML string by running the framework's XmlSerializer through an
 * XmlWriter into an in-memory StringWriter, whose text is returned.
 */
using System;
using System.IO;
using System.Xml;

namespace Telmelia.BIM.Shared.Serialization.Xml
{
    public sealed class XmlSerializer : ISerializer
    {
        /// <summary>
        /// Serializes the specified data model to xml
        /// </summary>
        /// <param name="dataModel">Data model to serialize</param>
        public string Serialize<T>(
                        T dataModel)
        {
            // For a non-nullable value-type T this check can never fire.
            if (dataModel == null)
            {
                throw new ArgumentNullException(nameof(dataModel));
            }

            var writer = new StringWriter();

            using (var xmlWriter = XmlWriter.Create(writer))
            {
                // The mapping is built from the type argument T, not from dataModel's runtime
                // type.
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                serializer.Serialize(xmlWriter, dataModel);

                return writer.ToString();
            }
        }
    }
}
