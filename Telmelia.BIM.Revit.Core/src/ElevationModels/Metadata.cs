/*
 * Describes the exported document: its format, version, the product that produced it, and when it
 * was exported. IsDeprecated compares the document version with a limit version.
 */
using Telmelia.BIM.Revit.Core.Exchange;

namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class Metadata
{
    public Version DocumentVersion { get; }

    public Version DocumentVersionLimit { get; }

    public FileFormat DocumentFormat { get; }

    public string FileVersion { get; }

    public string ProductVersion { get; }

    public DateTime ExportTimestamp { get; }

    public string ProductName { get; }

    /// <summary>
    /// The first argument is the limit and the second the document version, which is the reverse of
    /// the order the properties are declared in. Every reference argument is required, while the
    /// timestamp isn't checked.
    /// </summary>
    public Metadata(Version documentVersionLimit, Version documentVersion, FileFormat documentFormat, string fileVersion, string productVersion, DateTime exportTimestamp, string productName)
    {
        DocumentVersion = documentVersion ?? throw new ArgumentNullException(nameof(documentVersion));
        DocumentVersionLimit = documentVersionLimit ?? throw new ArgumentNullException(nameof(documentVersionLimit));
        DocumentFormat = documentFormat ?? throw new ArgumentNullException(nameof(documentFormat));
        FileVersion = fileVersion ?? throw new ArgumentNullException(nameof(fileVersion));
        ProductVersion = productVersion ?? throw new ArgumentNullException(nameof(productVersion));
        ExportTimestamp = exportTimestamp;
        ProductName = productName ?? throw new ArgumentNullException(nameof(productName));
    }

    /// <summary>
    /// Deprecated only when strictly below the limit. A document version of 2.1 against a limit of
    /// 3.0 gives true, and 3.0 against 3.0 gives false.
    /// </summary>
    public bool IsDeprecated()
    {
        return DocumentVersion < DocumentVersionLimit;
    }
}
