// Stand-in for DevExpress XtraReports (not the real library): finds the TrueType files of the fonts a report
// names when PDFsharp's own resolver does not: the Windows font folder by the usual file names, then the font
// folders of Linux; a family not found there falls back to Arial, DejaVu Sans or Liberation Sans.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace DevExpress.XtraReports.UI
{
    internal sealed class ReportFontResolver : IFontResolver
    {
        /// <summary>
        /// File names (without extension) of regular, bold, italic and bold italic faces.
        /// </summary>
        private static readonly Dictionary<string, string[]> KnownFamilies = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["Arial"] = new[] { "arial", "arialbd", "ariali", "arialbi" },
            ["Segoe UI"] = new[] { "segoeui", "segoeuib", "segoeuii", "segoeuiz" },
            ["Calibri"] = new[] { "calibri", "calibrib", "calibrii", "calibriz" },
            ["Tahoma"] = new[] { "tahoma", "tahomabd", "tahoma", "tahomabd" },
            ["Verdana"] = new[] { "verdana", "verdanab", "verdanai", "verdanaz" },
            ["Times New Roman"] = new[] { "times", "timesbd", "timesi", "timesbi" },
            ["Courier New"] = new[] { "cour", "courbd", "couri", "courbi" },
            ["DejaVu Sans"] = new[] { "dejavusans", "dejavusans-bold", "dejavusans-oblique", "dejavusans-boldoblique" },
            ["Liberation Sans"] = new[] { "liberationsans-regular", "liberationsans-bold", "liberationsans-italic", "liberationsans-bolditalic" },
        };

        private static readonly string[] FallbackFamilies = { "Arial", "DejaVu Sans", "Liberation Sans" };

        private readonly Lazy<Dictionary<string, string>> _fontFiles = new Lazy<Dictionary<string, string>>(IndexFontFiles);

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            int face = (bold ? 1 : 0) + (italic ? 2 : 0);

            foreach (string[] stems in CandidateStems(familyName))
            {
                if (_fontFiles.Value.TryGetValue(stems[face], out string path))
                {
                    return new FontResolverInfo(path);
                }

                // Only the regular face: PDFsharp simulates bold and italic.
                if (_fontFiles.Value.TryGetValue(stems[0], out path))
                {
                    return new FontResolverInfo(path, bold, italic);
                }
            }

            return null;
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        private static IEnumerable<string[]> CandidateStems(string familyName)
        {
            if (KnownFamilies.TryGetValue(familyName ?? string.Empty, out string[] known))
            {
                yield return known;
            }

            string stem = (familyName ?? string.Empty).Replace(" ", string.Empty).ToLowerInvariant();
            yield return new[] { stem, stem + "-bold", stem + "-italic", stem + "-bolditalic" };
            yield return new[] { stem + "-regular", stem + "-bold", stem + "-oblique", stem + "-boldoblique" };

            foreach (string fallback in FallbackFamilies)
            {
                yield return KnownFamilies[fallback];
            }
        }

        private static Dictionary<string, string> IndexFontFiles()
        {
            var files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string windows = Environment.GetEnvironmentVariable("WINDIR");
            var folders = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                string.IsNullOrEmpty(windows) ? null : Path.Combine(windows, "Fonts"),
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"),
            };

            foreach (string folder in folders.Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder)))
            {
                IEnumerable<string> found;
                try
                {
                    found = Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories).ToList();
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                    continue;
                }

                foreach (string file in found)
                {
                    string key = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
                    if (!files.ContainsKey(key))
                    {
                        files.Add(key, file);
                    }
                }
            }

            return files;
        }
    }
}
