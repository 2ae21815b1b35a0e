using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

// Both translation libraries keep one process-wide instance, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telmelia.Framework.Translation.Tests;

/// <summary>Writes translation sources in the formats the libraries read.</summary>
internal static class TranslationSources
{
    /// <summary>A Localizable.strings text: one <c>"first.second"="text";</c> line per entry.</summary>
    public static string Strings(params (string Key, string Text)[] entries) =>
        string.Concat(entries.Select(entry => $"\"{entry.Key}\"=\"{entry.Text.Replace("\"", "\\\"")}\";\n"));

    public static MemoryStream Stream(string text) => new(Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// A DAT catalogue: header byte, entry count, text offset, then per entry text type, vendor,
    /// index 1, index 2, index 3 (ISO-8859-1), subtype and the text's position after the offset;
    /// the texts follow as UTF-16, each prefixed with its length in characters.
    /// </summary>
    public static byte[] Dat(params (int Index1, int Index2, string Index3, string Text)[] entries)
    {
        var texts = new MemoryStream();
        var textWriter = new BinaryWriter(texts, Encoding.Unicode);
        var positions = new List<int>();
        foreach (var entry in entries)
        {
            positions.Add((int)texts.Position);
            textWriter.Write(entry.Text.Length);
            textWriter.Write(Encoding.Unicode.GetBytes(entry.Text));
        }

        var index = new MemoryStream();
        var indexWriter = new BinaryWriter(index);
        for (int i = 0; i < entries.Length; i++)
        {
            indexWriter.Write((byte)1);
            indexWriter.Write(0);
            indexWriter.Write(entries[i].Index1);
            indexWriter.Write(entries[i].Index2);
            byte[] index3 = Encoding.GetEncoding("ISO-8859-1").GetBytes(entries[i].Index3 ?? "");
            indexWriter.Write(index3.Length);
            indexWriter.Write(index3);
            indexWriter.Write((byte)0);
            indexWriter.Write(positions[i]);
        }

        var file = new MemoryStream();
        var writer = new BinaryWriter(file);
        writer.Write((byte)0);
        writer.Write(entries.Length);
        writer.Write(1 + 4 + 4 + (int)index.Length);
        writer.Write(index.ToArray());
        writer.Write(texts.ToArray());
        return file.ToArray();
    }

    /// <summary>The catalogue as the first entry of a zip archive.</summary>
    public static byte[] Zipped(byte[] content)
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var entry = archive.CreateEntry("lang.dat").Open())
        {
            entry.Write(content, 0, content.Length);
        }
        return zip.ToArray();
    }

    /// <summary>The catalogue compressed with GZip.</summary>
    public static byte[] GZipped(byte[] content)
    {
        var gzip = new MemoryStream();
        using (var stream = new GZipStream(gzip, CompressionMode.Compress, true))
        {
            stream.Write(content, 0, content.Length);
        }
        return gzip.ToArray();
    }
}
