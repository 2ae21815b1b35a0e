using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Loads the translations of a DAT file, plain or zipped, out of a Stream
    /// </summary>
    internal class DatSourceReader
    {
        /// <summary>
        /// Loads from Stream
        /// </summary>
        /// <param name="inputStream">The Stream with the DAT content</param>
        /// <returns>The translations by key</returns>
        public Dictionary<string, string> LoadFromStream(Stream inputStream)
        {
            // The buffer is disposed on both paths. Only the zipped path uses it.
            using (var unzippedStream = new MemoryStream())
            {
                if (IsZipFile(inputStream))
                {
                    byte[] header = new byte[4];
                    inputStream.Read(header, 0, 4);
                    inputStream.Position = 0;
                    if (IsFileGZip(header))
                    {
                        using (var gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                        {
                            gzipStream.CopyTo(unzippedStream);
                        }
                        unzippedStream.Position = 0;
                        return CreateTranslationDictonary(unzippedStream);
                    }
                    // The ZipArchive owns the input stream and disposes it when this block ends.
                    using (var archive = new ZipArchive(inputStream, ZipArchiveMode.Read))
                    {
                        // Only the first entry is read. An empty archive leaves the buffer empty,
                        // and the index read then fails with EndOfStream.
                        if (archive.Entries.Count > 0)
                        {
                            using (var entryStream = archive.Entries[0].Open())
                            {
                                entryStream.CopyTo(unzippedStream);
                                unzippedStream.Position = 0;
                            }
                        }
                    }
                    return CreateTranslationDictonary(unzippedStream);
                }

                // Uncompressed files are parsed from the start, because IsZipFile has already
                // rewound the stream.
                inputStream.Position = 0;
                return CreateTranslationDictonary(inputStream);
            }
        }

        /// <summary>
        /// Creates the TranslationDictonary
        /// </summary>
        /// <param name="stream">The stream</param>
        /// <returns>The translations by key</returns>
        private Dictionary<string, string> CreateTranslationDictonary(Stream stream)
        {
            var translations = new Dictionary<string, string>();
            // BinaryReader disposes the stream when done, so the caller's stream is closed
            // afterwards.
            using (var reader = new BinaryReader(stream))
            {
                foreach (var entry in LoadIndex(reader))
                {
                    // Each text is read by seeking, so the order of the index need not match the
                    // order of the texts.
                    stream.Position = entry.Seekpos;
                    string text = ReadString(reader, Encoding.Unicode);
                    // Blank texts are skipped, so a lookup for them returns null and falls through
                    // to the fallbacks.
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        // A later entry with the same key overwrites an earlier one.
                        translations[BuildKey(entry)] = text;
                    }
                }
            }
            return translations;
        }

        /// <summary>
        /// Builds the key of an index entry
        /// </summary>
        /// <param name="index">The index entry</param>
        /// <returns>The key</returns>
        private string BuildKey(DatIndexEntry index)
        {
            // The key is "Index1.Index3" when Index3 is set, otherwise "Index1.Index2". For
            // example, 4 and 624 give "4.624".
            var key = new StringBuilder(index.Index1.ToString()).Append(".");
            if (!string.IsNullOrWhiteSpace(index.Index3))
            {
                key.Append(index.Index3);
            }
            else
            {
                key.Append(index.Index2.ToString());
            }
            return key.ToString();
        }

        /// <summary>
        /// Loads the index
        /// </summary>
        /// <param name="reader">The reader</param>
        /// <returns>The index entries</returns>
        private List<DatIndexEntry> LoadIndex(BinaryReader reader)
        {
            var entries = new List<DatIndexEntry>();
            // The first header byte is read and ignored.
            reader.ReadByte();
            int entryCount = reader.ReadInt32();
            int textOffset = reader.ReadInt32();
            // A text offset of zero or less yields an empty index, which gives an empty
            // dictionary.
            if (textOffset > 0)
            {
                for (int i = 0; i < entryCount; i++)
                {
                    entries.Add(ReadIndexEntry(reader, textOffset));
                }
            }
            return entries;
        }

        /// <summary>
        /// Reads an index entry
        /// </summary>
        /// <param name="reader">The reader</param>
        /// <param name="textOffset">The offset of the text block</param>
        /// <returns>The <see cref="DatIndexEntry"/></returns>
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

        /// <summary>
        /// Reads a length prefixed string
        /// </summary>
        /// <param name="reader">The reader</param>
        /// <param name="encoding">The encoding</param>
        /// <returns>The string</returns>
        private string ReadString(BinaryReader reader, Encoding encoding)
        {
            int length = reader.ReadInt32();
            if (length > 0)
            {
                // The length counts characters. The multiplier is bytes per character for the
                // encoding: 2 for UTF-16 and 1 for ISO-8859-1.
                int byteCount = length * encoding.GetByteCount("s");
                byte[] bytes = reader.ReadBytes(byteCount);
                return encoding.GetString(bytes, 0, bytes.Length);
            }
            return "";
        }

        /// <summary>
        /// Checks for the PKZip signature
        /// </summary>
        /// <param name="data">The first bytes</param>
        /// <returns>The bool</returns>
        internal static bool IsFilePkZip(byte[] data)
        {
            // Reads the 4-byte little-endian local file header signature "PK\x03\x04".
            return BitConverter.ToInt32(data, 0) == 0x04034B50;
        }

        /// <summary>
        /// Checks for the GZip signature
        /// </summary>
        /// <param name="data">The first bytes</param>
        /// <returns>The bool</returns>
        internal static bool IsFileGZip(byte[] data)
        {
            // A GZip stream is also reported as compressed and is opened with GZipStream.
            return BitConverter.ToUInt16(data, 0) == 0x8B1F;
        }

        /// <summary>
        /// Checks whether the stream is compressed
        /// </summary>
        /// <param name="stream">The stream</param>
        /// <returns>The bool</returns>
        internal static bool IsZipFile(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            try
            {
                byte[] header = new byte[4];
                // A stream shorter than 4 bytes leaves trailing zeros in the header buffer.
                stream.Read(header, 0, 4);
                return IsFilePkZip(header) || IsFileGZip(header);
            }
            finally
            {
                // The stream is always rewound, even when BitConverter throws, so callers read
                // from the start.
                stream.Seek(0, SeekOrigin.Begin);
            }
        }
    }
}
