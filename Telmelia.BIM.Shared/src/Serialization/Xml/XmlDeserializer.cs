using System;
using System.IO;

namespace Telmelia.BIM.Shared.Serialization.Xml
{
    public sealed class XmlDeserializer : IDeserializer
    {
        /// <summary>
        /// Deserializes a data model from the specified xml data
        /// </summary>
        /// <param name="data">Data to parse</param>
        public T Deserialize<T>(
                        string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (var reader = new StringReader(data))
            {
                // A new XmlSerializer is created on every call, so nothing is cached between
                // calls.
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

                // The cast throws InvalidCastException if the root of the data does not
                // deserialize to T.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
