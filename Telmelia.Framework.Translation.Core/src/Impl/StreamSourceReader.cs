/*
 * Parses a strings file made of lines like "12.34"="Text"; into a dictionary keyed 12.34. Any line
 * whose key is not two dot-separated integers is rejected with a TranslationException that names
 * the line.
 */
using Telmelia.Framework.Translation.Core.Interfaces.Exceptions;

using System;
using System.Collections.Generic;
using System.IO;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Loads an languageSource out of a Stream
    /// </summary>
    internal class StreamSourceReader
    {
        /// <summary>
        /// Loads from Stream
        /// </summary>
        /// <param name="stream">The Stream with language content</param>
        /// <returns>Language source</returns>
        public Dictionary<string, string> LoadFromStream(Stream stream)
        {
            using TextReader reader = new StreamReader(stream);
            string line;

            Dictionary<string, string> pairs = new Dictionary<string, string>();

            // Counts every physical line, empty ones included, so error messages give the line
            // number as it appears in the file.
            int i = 0;
            // Reading stops at the end of the stream; empty lines are skipped.
            while ((line = reader.ReadLine()) != null)
            {
                i++;
                if (line.Length == 0)
                    continue;
                // Only the first '=' splits the line, so a value may itself contain '='.
                string[] keyValueParts = line.Split(new[] { '=' }, 2);

                if (keyValueParts.Length != 2)
                {
                    throw new TranslationException("The content of the given Stream is invalid", new TranslationException(string.Format("Error at line {0}: {1}", i, line)));
                }

                // Drops the first and last character of the key, which are its quotes, so the
                // quoted key "12.34" becomes 12.34.
                keyValueParts[0] = keyValueParts[0].Remove(0, 1);
                keyValueParts[0] = keyValueParts[0].Remove(keyValueParts[0].Length - 1, 1);

                string[] valuesForKey = keyValueParts[0].Split('.');

                if (valuesForKey.Length != 2)
                    throw new TranslationException("The content of the given Stream is invalid", new TranslationException(string.Format("Incorrect Index at line {0}: {1}", i, line)));

                foreach (string valueForKey in valuesForKey)
                {
                    if (!int.TryParse(valueForKey, out _))
                    {
                        throw new TranslationException("The content of the given Stream is invalid", new TranslationException(string.Format("Incorrect Index at line {0}: {1}", i, line)));
                    }
                }

                // Drops the opening quote and the last two characters, the closing quote and the
                // semicolon, so "Hallo"; becomes Hallo; escaped quotes are then unescaped.
                keyValueParts[1] = keyValueParts[1].Remove(0, 1);
                keyValueParts[1] = keyValueParts[1].Remove(keyValueParts[1].Length - 2, 2);
                keyValueParts[1] = keyValueParts[1].Replace("\\\"", "\"");

                // Add throws ArgumentException on a repeated key, so a duplicate line makes the
                // whole load fail.
                pairs.Add(keyValueParts[0], keyValueParts[1]);
            }

            return pairs;
        }
    }
}
