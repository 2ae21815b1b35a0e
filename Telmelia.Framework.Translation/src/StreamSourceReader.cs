/*
 * Parses a text stream of lines such as "12.5"="Hello"; into a key-to-text dictionary, one entry
 * per line. Each line is split at its first '=', and the quotes are stripped from both sides. The
 * key must be two integers joined by a dot. A malformed line, or a stream with no entries, raises
 * TranslationException, with the line number given in the inner exception.
 */
using System.Collections.Generic;
using System.IO;
using Telmelia.Framework.Translation.Exceptions;

namespace Telmelia.Framework.Translation
{
    public class StreamSourceReader
    {
        /// <summary>
        /// Expects lines of the form "a.b"="text"; blank lines between entries are skipped, and
        /// reading stops at a blank first line or the end of the stream.
        /// </summary>
        public IDictionary<string, string> LoadFromStream(Stream stream)
        {
            // Disposing the reader also closes the caller's stream.
            using (var reader = new StreamReader(stream))
            {
                string line;
                var translationSource = new Dictionary<string, string>();
                int counter = 0;

                while ((line = reader.ReadLine()) != null)
                {
                    counter++;
                    if (line.Length == 0)
                    {
                        if (translationSource.Count == 0) break;
                        continue;
                    }
                    // Splitting into at most two parts keeps any '=' inside the text as part of
                    // the value.
                    string[] splitLine = line.Split(new[] { '=' }, 2);
                    if (splitLine.Length != 2)
                    {
                        throw new TranslationException("The content of the given Stream is invalid",
                            new TranslationException($"Error at line {counter}: {line}"));
                    }

                    // Drops the key's first and last characters, its quotes. A key part shorter
                    // than two characters makes Remove throw ArgumentOutOfRangeException.
                    splitLine[0] = splitLine[0].Remove(0, 1);
                    splitLine[0] = splitLine[0].Remove(splitLine[0].Length - 1, 1);


                    string[] splitLineFirst = splitLine[0].Split('.');

                    if (splitLineFirst.Length != 2)
                    {
                        throw new TranslationException("The content of the given Stream is invalid",
                            new TranslationException($"Incorrect Index at line {counter}: {line}"));
                    }

                    foreach (var splitpartFirst in splitLineFirst)
                    {
                        if (!int.TryParse(splitpartFirst, out _))
                        {
                            throw new TranslationException("The content of the given Stream is invalid",
                            new TranslationException($"Incorrect Index at line {counter}: {line}"));
                        }
                    }

                    // Drops the opening quote and the last two characters, so "Hello"; becomes
                    // Hello; an escaped \" inside becomes a plain quote.
                    splitLine[1] = splitLine[1].Remove(0, 1);
                    splitLine[1] = splitLine[1].Remove(splitLine[1].Length - 2, 2);
                    splitLine[1] = splitLine[1].Replace("\\\"", "\"");

                    // Add throws ArgumentException on a repeated key, whereas the binary reader
                    // overwrites the earlier entry.
                    translationSource.Add(splitLine[0], splitLine[1]);
                }
                if (translationSource.Count == 0)
                {
                    throw new TranslationException("The given Stream does not contain any translations.");
                }
                return translationSource;
            }
        }
    }
}
