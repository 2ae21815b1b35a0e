/*
 * Loads and saves one settings object of type T as a text file, using the injected serializer and
 * deserializer. Settings starts as a default instance, TryRead replaces it with the file's
 * contents when the file exists, and Write serializes the current object to the same path.
 */
using Telmelia.BIM.Shared.Serialization;
using Telmelia.BIM.Shared.Serialization.IO;
using System;
using System.IO;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class SettingsManager<T>
        where T : ISettings<T>, new()
    {
        private readonly ISerializer _serializer;
        private readonly IDeserializer _deserializer;
        private readonly string _filename;

        public T Settings { get; private set; } = new T();

        public SettingsManager(ISerializer serializer, IDeserializer deserializer, string filename)
        {
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            _deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
            _filename = filename ?? throw new ArgumentNullException(nameof(filename));
        }

        public bool TryRead()
        {
            var fileReader = new DeserializationFileReader(_deserializer);

            // Only a missing file yields false. Failures while reading or parsing are not caught
            // here.
            if (!File.Exists(_filename))
            {
                return false;
            }

            // The object is replaced rather than filled through ApplyFrom. References to the
            // earlier Settings instance therefore keep the old values.
            Settings = fileReader.ReadFromTextFile<T>(_filename);
            return true;
        }

        public void Write()
        {
            var fileWriter = new SerializationFileWriter(_serializer);
            fileWriter.WriteToTextFile(_filename, Settings);
        }
    }
}
