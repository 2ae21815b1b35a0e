/*
 * Unpacks a zip archive into a fresh temporary folder and hands that folder to a subclass, which
 * turns it into elevation models. ReadFromFile is the public entry point. It checks that the file
 * exists, then extracts every entry after normalising its separators and confirming that it
 * resolves inside the folder. Only then does it call ReadFromFolder, and it returns that scope to
 * the caller unchanged.
 */
namespace Telmelia.BIM.Revit.Core.Exchange;

using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public abstract class ProjectImporter
{
    protected abstract TempDirectoryScope<IReadOnlyList<ElevationModel>> ReadFromFolder(string folderLocation);

    public TempDirectoryScope<IReadOnlyList<ElevationModel>> ReadFromFile(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(nameof(filename));
        }

        if (!File.Exists(filename))
        {
            throw new FileNotFoundException(nameof(filename), filename);
        }

        var tempDirectory = EnvironmentPathManager.CreateUniqueTempDirectory();
        // The trailing separator makes the prefix test below exact: without it, a sibling folder
        // such as Temp\abc12 would pass a check against Temp\abc1.
        var tempDirectoryRoot = Path.GetFullPath(tempDirectory)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

        using (var archive = ZipFile.Open(filename, ZipArchiveMode.Read))
        {
            foreach (var entry in archive.Entries)
            {
                // Replace directory separation path with current system default.
                var zipEntryPath = entry.FullName;
                var entryPath = ValidateDirectory(zipEntryPath, Path.DirectorySeparatorChar.ToString());

                var destinationPath = Path.Combine(tempDirectory, entryPath);
                // An entry such as "../x.xml" resolves above the folder and aborts the whole
                // import; files extracted before it stay on disk.
                if (!Path.GetFullPath(destinationPath).StartsWith(tempDirectoryRoot, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDataException($"Archive entry '{zipEntryPath}' points outside of the target directory.");
                }

                var destinationDirectory = Path.GetDirectoryName(destinationPath);

                if (destinationDirectory != null && !Directory.Exists(destinationDirectory))
                {
                    Directory.CreateDirectory(destinationDirectory);
                }

                // Folder entries carry no file name; their folder has been created above.
                if (string.IsNullOrEmpty(entry.Name))
                {
                    continue;
                }

                // ExtractToFile does not overwrite, so two entries that map to the same path throw
                // an IOException.
                entry.ExtractToFile(destinationPath);
            }
        }

        return ReadFromFolder(tempDirectory);
    }

    private static string ValidateDirectory(string directory, string directorySeperator)
    {
        // Double separators are replaced before single ones, so "a//b\\c" becomes a\b\c on Windows
        // rather than a\\b\\c.
        return directory
            .Replace("//", directorySeperator)
            .Replace("/", directorySeperator)
            .Replace("\\\\", directorySeperator)
            .Replace("\\", directorySeperator);
    }
}
