using System;
using System.IO;

namespace Telmelia.BIM.Shared.Serialization.IO
{
    /// <summary>
    /// Reads a text file and turns its content into an object with the given <see cref="IDeserializer"/>.
    /// </summary>
    public sealed class DeserializationFileReader
    {
        private readonly IDeserializer _deserializer;

        public DeserializationFileReader(IDeserializer deserializer)
        {
            _deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
        }

        /// <summary>
        /// Reads the whole file and deserializes it. File and format errors reach the caller.
        /// </summary>
        public T ReadFromTextFile<T>(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }

            return _deserializer.Deserialize<T>(File.ReadAllText(filename));
        }
    }
}
