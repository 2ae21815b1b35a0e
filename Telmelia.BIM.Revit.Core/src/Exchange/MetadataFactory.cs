/*
 * Builds Metadata records for the L2B and ElleLia exchange formats. Each public creator rejects
 * null strings, then calls the Metadata constructor with these arguments in order: a fixed version
 * of its own, the caller's document version, the matching FileFormat instance and the remaining
 * caller values. The deprecated variants take no arguments. They go through the same creators with
 * zero, empty and minimum values, so they pass the same checks and produce the same kind of
 * record.
 */
namespace Telmelia.BIM.Revit.Core.Exchange;

using Telmelia.BIM.Revit.Core.ElevationModels;
using System;

public static class MetadataFactory
{
    public static Metadata CreateL2B(
            Version documentVersion,
            string fileVersion,
            string productVersion,
            DateTime exportTimestamp,
            string productName)
     {
        // Only the string arguments are checked; exportTimestamp is a DateTime struct and cannot
        // be null.
        if (fileVersion == null)
        {
            throw new ArgumentNullException(nameof(fileVersion));
        }

        if (productVersion == null)
        {
            throw new ArgumentNullException(nameof(productVersion));
        }

        if (productName == null)
        {
            throw new ArgumentNullException(nameof(productName));
        }

        return new Metadata(
            new Version(1, 12, 0, 0),
            documentVersion,
            FileFormat.L2B,
            fileVersion,
            productVersion,
            exportTimestamp,
            productName);
    }

    /// <summary>Should only by used by Mono.Cecil to load the old version. Create new version via <see cref= "CreateL2B"/>.</summary>
    [Obsolete("Old version of Metadata methode for backwards comptability only. Create new version via CreateL2B"), System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell",
            "S1133:Deprecated code should be removed",
            Justification = "Is required for Mono.Cecil, to successfully load old dlls.")]
    public static Metadata CreateL2BDeprecated()
    {
        // new Version() is 0.0, and the strings are empty rather than null, so the null checks in
        // CreateL2B pass; the timestamp is DateTime.MinValue.
        return CreateL2B(
            new Version(),
            string.Empty,
            string.Empty,
            DateTime.MinValue,
            string.Empty);
    }

    public static Metadata CreateElleLia(
        Version documentVersion,
        string fileVersion,
        string productVersion,
        DateTime exportTimestamp,
        string productName)
    {
        if (fileVersion == null)
        {
            throw new ArgumentNullException(nameof(fileVersion));
        }

        if (productVersion == null)
        {
            throw new ArgumentNullException(nameof(productVersion));
        }

        if (productName == null)
        {
            throw new ArgumentNullException(nameof(productName));
        }

        return new Metadata(
            new Version(4, 0, 0, 0),
            documentVersion,
            FileFormat.ElleLia,
            fileVersion,
            productVersion,
            exportTimestamp,
            productName);
    }

    /// <summary>Should only by used by Mono.Cecil to load the old version. Create new version via <see cref= "CreateElleLia"/>.</summary>
    [Obsolete("Old version of Metadata methode for backwards comptability only. Create new version via CreateElleLia"), System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell",
            "S1133:Deprecated code should be removed",
            Justification = "Is required for Mono.Cecil, to successfully load old dlls.")]
    public static Metadata CreateElleLiaDeprecated()
    {
        // Uses the same values as CreateL2BDeprecated, so the two results differ only in the fixed
        // version and the format.
        return CreateElleLia(
            new Version(),
            string.Empty,
            string.Empty,
            DateTime.MinValue,
            string.Empty);
    }
}
