/*
 * Language source backed by a plain-text stream of quoted key-value lines. It rejects null or
 * empty streams and parses everything up front through StreamSourceReader.
 */
using System;
using System.IO;


namespace Telmelia.Framework.Translation
{
    public class StreamLanguageSource : LanguageSource
    {
        public StreamLanguageSource(Stream fileStream)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException(nameof(fileStream), "Filestream cannot be null.");
            }

            if (fileStream.Length == 0)
            {
                throw new ArgumentException("The given Stream does not contain any translations.");
            }

            Translations = new StreamSourceReader().LoadFromStream(fileStream);
        }
    }
}
