/*
 * Reads a whole zip archive into memory when constructed and exposes each entry as a MemoryStream
 * keyed by its path, with separators normalized to the platform's. The archive file is closed
 * before the constructor returns, so later reads touch only the in-memory copies; Dispose releases
 * those streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Telmelia.BIM.Revit.PreviewHandler.ZipUtil;

public sealed class ZipHelper : IDisposable
{
    public ZipHelper(string filename)
    {
        if (string.IsNullOrEmpty(filename))
            throw new ArgumentNullException(nameof(filename));

        if (!File.Exists(filename))
            throw new FileNotFoundException(nameof(filename));

        ZipStreams = UnzipToStreams(filename);
    }

    public IReadOnlyDictionary<string, Stream> ZipStreams { get; }

    private IReadOnlyDictionary<string, Stream> UnzipToStreams(string filename)
    {
        var result = new Dictionary<string, Stream>();

        using (var archive = ZipFile.OpenRead(filename))
        {
            foreach (var entry in archive.Entries)
            {
                using var stream = entry.Open();
                var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                // Rewinding to 0 lets callers read each stream from the start without seeking
                // first.
                memoryStream.Position = 0;

                // Two entry names that normalize to the same key make Add throw, which fails the
                // constructor.
                result.Add(ValidatePath(entry.FullName), memoryStream);
            }
        }

        return result;
    }

    private string ValidatePath(string currentPath)
    {
        if (currentPath is null)
            throw new ArgumentNullException(nameof(currentPath));

        var directorySeparator = Path.DirectorySeparatorChar.ToString();

        // Doubled separators are replaced before single ones, so on Windows "img//front.png"
        // becomes "img\front.png" rather than a path with two backslashes.
        currentPath = currentPath.Replace("//", directorySeparator);
        currentPath = currentPath.Replace("/", directorySeparator);
        currentPath = currentPath.Replace("\\\\", directorySeparator);
        currentPath = currentPath.Replace("\\", directorySeparator);

        return currentPath;
    }

    public void Dispose()
    {
        foreach (var zipStream in ZipStreams)
            zipStream.Value.Dispose();
    }
}
