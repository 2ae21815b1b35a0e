/*
 * Builds L2B archives for the preview-handler tests. Entry names map to text in a dictionary, and
 * Write saves them as a zip at a unique temp path. Project and Elevation return XML fragments,
 * while ElevationList and Drawing add archive entries and return the instance so calls can be
 * chained. An entry name must match the Location, or the path beside the list, that the reader
 * looks up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Telmelia.BIM.Revit.PreviewHandler.Tests;

/// <summary>
/// Writes an L2B file as the preview handler reads it: the registry LogiKalExport.xml naming each project's
/// elevation list by its Location, the lists, and an SVG outside drawing per elevation.
/// </summary>
internal sealed class L2BFile : IDisposable
{
    /// <summary>
    /// Keyed by entry name, so adding the same name twice keeps only the last text.
    /// </summary>
    private readonly Dictionary<string, string> _entries = new();

    public L2BFile(string registryProjects)
    {
        _entries["LogiKalExport.xml"] = $"<ProjectRegistry><Projects>{registryProjects}</Projects></ProjectRegistry>";
        // Only the path is chosen here; nothing is on disk until Write.
        FilePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.L2B");
    }

    public string FilePath { get; }

    public static string Project(string id, string name, string location) =>
        $"<Project ID=\"{id}\" Location=\"{location}\"><ProjectName>{name}</ProjectName><QuotationNumber>Q-{id}</QuotationNumber>" +
        $"<JobNumber>J-{id}</JobNumber><PersonInCharge>P-{id}</PersonInCharge></Project>";

    /// <summary>
    /// A null name or drawing leaves that element out; for example, Elevation(null, null) gives
    /// "&lt;Elevation&gt;&lt;/Elevation&gt;".
    /// </summary>
    public static string Elevation(string name, string drawing, string values = "") =>
        $"<Elevation>{(name == null ? "" : $"<Name>{name}</Name>")}{values}" +
        (drawing == null ? "" : $"<PositionDrawing><Outside PositionDrawing=\"{drawing}\" /></PositionDrawing>") + "</Elevation>";

    public L2BFile ElevationList(string location, params string[] elevations)
    {
        _entries[location] = $"<Project><ElevationList>{string.Concat(elevations)}</ElevationList></Project>";
        return this;
    }

    public L2BFile Drawing(string name, int width, int height)
    {
        // The rectangle is inset by 2 on every side, so Drawing("001.svg", 100, 120) holds a 96 ×
        // 116 rectangle in a 100 × 120 canvas.
        _entries[name] = $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{width}\" height=\"{height}\">" +
                         $"<rect x=\"2\" y=\"2\" width=\"{width - 4}\" height=\"{height - 4}\" fill=\"#9fd3f0\" stroke=\"black\" /></svg>";
        return this;
    }

    public string Write()
    {
        // Create mode refuses a file that already exists, so Write can succeed only once per
        // instance.
        using var archive = ZipFile.Open(FilePath, ZipArchiveMode.Create);
        foreach (var entry in _entries)
        {
            // UTF-8 without a byte-order mark, so each entry starts directly with its XML or SVG.
            using var writer = new StreamWriter(archive.CreateEntry(entry.Key).Open(), new UTF8Encoding(false));
            writer.Write(entry.Value);
        }

        return FilePath;
    }

    /// <summary>
    /// File.Delete doesn't throw when the file is absent, so disposing works even if Write was
    /// never called.
    /// </summary>
    public void Dispose() => File.Delete(FilePath);
}
