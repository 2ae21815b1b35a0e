/*
 * Describes a file by a type tag, a path and an optional description. It offers a type comparison
 * that ignores dots and case, an existence check, and two ways to read the file from disk: an open
 * stream that the caller owns, or the whole content as bytes.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class FileEntry
{
    /// <summary>
    /// The short form sets the description to an empty string, so FileDescription is never null.
    /// </summary>
    public FileEntry(string fileType, string fileName) : this(fileType, fileName, string.Empty) { }

    public FileEntry(string fileType, string fileName, string fileDescription)
    {
        FileType = fileType ?? throw new ArgumentNullException(nameof(fileType));
        FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
        FileDescription = fileDescription ?? throw new ArgumentNullException(nameof(fileDescription));
    }

    public string FileType { get; }

    public string FileName { get; }

    public string FileDescription { get; }

    public bool IsOfType(string fileType)
    {
        if (fileType is null)
            throw new ArgumentNullException(nameof(fileType));

        // Leading dots are removed and both sides are upper-cased with the invariant culture. For
        // example, ".dwg" matches a FileType of "DWG", and "obj" matches ".OBJ".
        return fileType.TrimStart('.').ToUpperInvariant().Equals(FileType.TrimStart('.').ToUpperInvariant());
    }

    public bool FileExists() => File.Exists(FileName);

    /// <summary>
    /// Throws FileNotFoundException if the path doesn't exist. The returned stream must be disposed
    /// by the caller. It is opened with the FileStream defaults for FileMode.Open, which means
    /// read-write access.
    /// </summary>
    public FileStream CreateFileStream()
    {
        if (!FileExists())
            throw new FileNotFoundException(nameof(FileName), FileName);

        return new FileStream(FileName, FileMode.Open);
    }

    /// <summary>
    /// Opens the file read-only while still letting others read it, copies it fully into memory and
    /// disposes both streams before returning.
    /// </summary>
    public byte[] CreateFileBytes()
    {
        if (!FileExists())
            throw new FileNotFoundException(nameof(FileName), FileName);

        using var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (stream is not null)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        return null!;
    }
}
