/*
 * Language source backed by a zipped binary translation file. It rejects null or empty streams,
 * then loads every key-text pair once at construction through DatSourceReader.
 */
using System;
using System.IO;

namespace Telmelia.Framework.Translation
{
    public class DatLanguageSource : LanguageSource
    {
        public DatLanguageSource(Stream fileStream)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException(nameof(fileStream), "Filestream cannot be null.");
            }

            if (fileStream.Length == 0)
            {
                throw new ArgumentException("The given Stream does not contain any translations.");
            }

            Translations = new DatSourceReader().LoadFromStream(fileStream);
        }
    }
}
