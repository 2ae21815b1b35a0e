using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Telmelia.BIM.Revit.PreviewHandler.Example;

/// <summary>
/// Writes a small L2B file: the project registry LogiKalExport.xml, one elevation list per project
/// and an SVG position drawing per elevation.
/// </summary>
internal static class SampleL2BWriter
{
    public static string Write(string filePath)
    {
        if (File.Exists(filePath))
            File.Delete(filePath);

        using var archive = ZipFile.Open(filePath, ZipArchiveMode.Create);

        AddEntry(archive, "LogiKalExport.xml",
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<ProjectRegistry><Projects>" +
            "<Project ID=\"1\" Location=\"Elevations_1.xml\"><ProjectName>Riverside Offices</ProjectName>" +
            "<QuotationNumber>Q-2024-017</QuotationNumber><JobNumber>J-881</JobNumber><PersonInCharge>A. Smith</PersonInCharge></Project>" +
            "<Project ID=\"2\" Location=\"Elevations_2.xml\"><ProjectName>School Annex</ProjectName>" +
            "<QuotationNumber>Q-2024-031</QuotationNumber><JobNumber>J-902</JobNumber><PersonInCharge>B. Jones</PersonInCharge></Project>" +
            "</Projects></ProjectRegistry>");

        AddEntry(archive, "Elevations_1.xml", ElevationList(
            Elevation("001", 1.3, 1230, 1480, 52.35, "Galmeza", "LK73", "001.svg") +
            Elevation("002", 1.1, 2100, 1480, 96.02, "Galmeza", "LK73", "002.svg")));
        AddEntry(archive, "001.svg", Window(1230, 1480, 1));
        AddEntry(archive, "002.svg", Window(2100, 1480, 2));

        AddEntry(archive, "Elevations_2.xml", ElevationList(
            Elevation("D-01", 1.6, 1100, 2250, 88.7, "Nordal", "ND65 Door", "D01.svg")));
        AddEntry(archive, "D01.svg", Window(1100, 2250, 1));

        return filePath;
    }

    private static string ElevationList(string elevations) =>
        $"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Project><ElevationList>{elevations}</ElevationList></Project>";

    private static string Elevation(string name, double uValue, double width, double height, double weight,
        string supplier, string system, string drawing) =>
        $"<Elevation><Name>{name}</Name><UValue>{Number(uValue)}</UValue><Width>{Number(width)}</Width>" +
        $"<Height>{Number(height)}</Height><Weight>{Number(weight)}</Weight><Supplier>{supplier}</Supplier>" +
        $"<System>{system}</System><PositionDrawing><Outside PositionDrawing=\"{drawing}\" /></PositionDrawing></Elevation>";

    /// <summary>A frame with one glazed sash per field, as an elevation's outside view.</summary>
    private static string Window(double width, double height, int fields)
    {
        var svg = new StringBuilder();
        svg.Append($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{Number(width / 6)}\" height=\"{Number(height / 6)}\" viewBox=\"0 0 {Number(width)} {Number(height)}\">");
        svg.Append($"<rect x=\"0\" y=\"0\" width=\"{Number(width)}\" height=\"{Number(height)}\" fill=\"#b8b8b8\" stroke=\"#303030\" stroke-width=\"12\" />");
        var fieldWidth = (width - 60) / fields;
        for (var i = 0; i < fields; i++)
        {
            var x = 30 + i * fieldWidth;
            svg.Append($"<rect x=\"{Number(x + 30)}\" y=\"60\" width=\"{Number(fieldWidth - 60)}\" height=\"{Number(height - 120)}\" fill=\"#9fd3f0\" stroke=\"#303030\" stroke-width=\"8\" />");
            svg.Append($"<line x1=\"{Number(x + 30)}\" y1=\"60\" x2=\"{Number(x + fieldWidth - 30)}\" y2=\"{Number(height / 2)}\" stroke=\"#303030\" stroke-width=\"4\" />");
            svg.Append($"<line x1=\"{Number(x + fieldWidth - 30)}\" y1=\"{Number(height / 2)}\" x2=\"{Number(x + 30)}\" y2=\"{Number(height - 60)}\" stroke=\"#303030\" stroke-width=\"4\" />");
        }
        svg.Append("</svg>");
        return svg.ToString();
    }

    private static string Number(double value) => value.ToString(CultureInfo.InvariantCulture);

    private static void AddEntry(ZipArchive archive, string name, string text)
    {
        using var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false));
        writer.Write(text);
    }
}
