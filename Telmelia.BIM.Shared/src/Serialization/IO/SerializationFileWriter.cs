using System;
using System.IO;

namespace Telmelia.BIM.Shared.Serialization.IO
{
    /// <summary>
    /// Serializes an object with the given <see cref="ISerializer"/> and writes the text to a file.
    /// </summary>
    public sealed class SerializationFileWriter
    {
        private readonly ISerializer _serializer;

        public SerializationFileWriter(ISerializer serializer)
        {
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>
        /// Replaces the content of the file. The text is serialized first, so a serialization error
        /// leaves an existing file untouched.
        /// </summary>
        public void WriteToTextFile<T>(string filename, T dataModel)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }

            string text = _serializer.Serialize(dataModel);
            File.WriteAllText(filename, text);
        }
    }
}
