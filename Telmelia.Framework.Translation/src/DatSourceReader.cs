/*
 * Turns a zip archive holding a binary translation table into a key-to-text dictionary.
 * LoadFromStream unpacks only the first archive entry into memory. CreateTranslationDictonary then
 * reads the header and index records through LoadIndex, seeks to each record's text, and stores it
 * under a key from BuildKey. Every string has the same layout in ReadString: an Int32 character
 * count followed by the encoded characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Telmelia.Framework.Translation
{
    public class DatSourceReader
    {
        public IDictionary<string, string> LoadFromStream(Stream inputStream)
        {
            using (var uncompressedStream = new MemoryStream())
            {
                // Disposing the archive also closes the caller's input stream, because the archive
                // is opened without leaveOpen.
                using (var zipArchive = new ZipArchive(inputStream, ZipArchiveMode.Read))
                {
                    if (zipArchive.Entries.Count > 0)
                    {
                        using (var entryStream = zipArchive.Entries[0].Open())
                        {
                            entryStream.CopyTo(uncompressedStream);
                            // Rewinds so the binary reader starts at the header. An archive with
                            // no entries leaves the buffer empty, and the first header read throws
                            // EndOfStreamException.
                            uncompressedStream.Position = 0;
                        }
                    }
                }
                return CreateTranslationDictonary(uncompressedStream);
            }
        }

        private IDictionary<string, string> CreateTranslationDictonary(Stream stream)
        {
            var dictionary = new Dictionary<string, string>();
            using (var reader = new BinaryReader(stream))
            {
                var indexList = LoadIndex(reader);

                foreach (var index in indexList)
                {
                    // Texts are reached by seeking, so the order of the index need not match the
                    // order of the texts.
                    stream.Position = index.Seekpos;
                    var translatedText = ReadString(reader, Encoding.Unicode);

                    // Blank texts are dropped, and a later record with the same key overwrites an
                    // earlier one.
                    if (string.IsNullOrWhiteSpace(translatedText)) continue;

                    dictionary[BuildKey(index)] = translatedText;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// The key is Index1, a dot, then Index3 if it has content, otherwise Index2. Index1 12
        /// with Index2 5 gives "12.5", while Index3 "title" gives "12.title".
        /// </summary>
        private string BuildKey(DatIndexEntry index)
        {
            var keyBuilder = new StringBuilder(index.Index1.ToString()).Append(".");
            if (!string.IsNullOrWhiteSpace(index.Index3))
            {
                keyBuilder.Append(index.Index3);
            }
            else
            {
                keyBuilder.Append(index.Index2.ToString());
            }
            return keyBuilder.ToString();
        }

        private List<DatIndexEntry> LoadIndex(BinaryReader reader)
        {
            var indexes = new List<DatIndexEntry>();

            // The header is one ignored byte, an Int32 entry count and an Int32 text offset; a
            // non-positive offset yields no entries.
            reader.ReadByte();
            int indexLength = reader.ReadInt32(); //Length of index entries
            int textOffset = reader.ReadInt32(); //text offset

            if (textOffset > 0)
            {
                for (var i = 0; i < indexLength; i++)
                {
                    indexes.Add(ReadIndexEntry(reader, textOffset));
                }
            }
            return indexes;
        }

        private DatIndexEntry ReadIndexEntry(BinaryReader reader, int textOffset)
        {
            return new DatIndexEntry
            {
                TextType = reader.ReadByte(),
                VendorId = reader.ReadInt32(),
                Index1 = reader.ReadInt32(),
                Index2 = reader.ReadInt32(),
                Index3 = ReadString(reader, Encoding.GetEncoding("ISO-8859-1")),
                Subtype = reader.ReadByte(),
                Seekpos = reader.ReadInt32() + textOffset
            };
        }

        private string ReadString(BinaryReader reader, Encoding encoding)
        {
            int length = reader.ReadInt32();
            if (length > 0)
            {
                // Bytes per character come from the encoding: 2 for Unicode and 1 for ISO-8859-1.
                // A count of 4 therefore reads 8 or 4 bytes, capped at what remains in the stream.
                long byteCount = (long)length * encoding.GetByteCount("s");
                long remaining = Math.Max(reader.BaseStream.Length - reader.BaseStream.Position, 0);
                var bytes = reader.ReadBytes((int)Math.Min(byteCount, remaining));
                return encoding.GetString(bytes, 0, bytes.Length);
            }
            return "";
        }
    }
}
