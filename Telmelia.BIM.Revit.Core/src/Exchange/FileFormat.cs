namespace Telmelia.BIM.Revit.Core.Exchange;

using System;
using System.IO;
using System.Linq;

/// <summary>
/// Names one exchange file type by its ending without the dot; the only instances are the static
/// ElleLia, L2B and B2L below.
/// </summary>
public sealed class FileFormat
{
    public string Ending
    {
        get;
    }

    private FileFormat(string ending)
    {
        Ending = ending ?? throw new ArgumentNullException(nameof(ending));
    }

    public string Extension => $".{Ending}";

    public string Filter => $"*{Extension}";

    public bool Matches(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(nameof(filename));
        }

        // Path.GetExtension keeps the dot, so it is compared with Extension; case is ignored, so
        // "plan.ellelia" matches ElleLia.
        return Path.GetExtension(filename).Equals(Extension, StringComparison.OrdinalIgnoreCase);
    }

    public static string CreateFilter(string filterText, params FileFormat[] fileFormats)
    {
        if (filterText == null)
        {
            throw new ArgumentNullException(nameof(filterText));
        }

        if (fileFormats == null)
        {
            throw new ArgumentNullException(nameof(fileFormats));
        }

        // Builds a file-dialog filter, e.g. "Exchange|*.ELLELIA;*.L2B". With no formats the pattern
        // part is empty, leaving "Exchange|".
        return $"{filterText}|{string.Join(";", fileFormats.Select(fileFormat => fileFormat.Filter))}";
    }

    public static FileFormat ElleLia { get; } = new("ELLELIA");
    public static FileFormat L2B { get; } = new("L2B");
    public static FileFormat B2L { get; } = new("B2L");
}
