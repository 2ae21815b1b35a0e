/*
 * Parses DXF text in two passes. Read turns alternating lines into group code / value pairs and
 * requires the last pair to be 0/EOF. The private constructor then groups those pairs: Split cuts
 * out the runs between a 0/start and a 0/end marker, and Objects starts a new object at every
 * code-0 pair. Sections, tables, entities and blocks are all built once at construction, from the
 * same list of pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Telmelia.BIM.ELLELIA.Exchange.Tests
{
    /// <summary>
    /// Reads an ASCII DXF file back as the tests need it: group code / value pairs, split into sections,
    /// the records of each table and the entities of the ENTITIES section and of each block.
    /// </summary>
    public sealed class DxfFile
    {
        private DxfFile(List<(int Code, string Value)> pairs)
        {
            Pairs = pairs;
            // Each section is keyed by its first group-2 value, such as HEADER or ENTITIES; a
            // later section with the same name replaces the earlier one.
            foreach (var section in Split(pairs, "SECTION", "ENDSEC"))
                Sections[section.First(pair => pair.Code == 2).Value] = section;

            // Tables: TABLE ... ENDTAB, each record starts with group 0 holding the table name.
            if (Sections.TryGetValue("TABLES", out var tables))
            {
                foreach (var table in Split(tables, "TABLE", "ENDTAB"))
                {
                    var name = table.First(pair => pair.Code == 2).Value;
                    // Only objects whose type equals the table name count as records. A record's
                    // name is its first group-2 value, or null when it has none, because
                    // FirstOrDefault yields a default tuple.
                    Tables[name] = Objects(table.Skip(1).ToList()).Where(item => item.Type == name)
                        .Select(item => item.Values.FirstOrDefault(pair => pair.Code == 2).Value).ToList();
                }
            }

            // A file without an ENTITIES section gets an empty entity list.
            Entities = Objects(Sections.TryGetValue("ENTITIES", out var entities) ? entities : new List<(int, string)>());
            if (Sections.TryGetValue("BLOCKS", out var blocks))
            {
                // current names the open block. Objects before the first BLOCK are skipped, ENDBLK
                // is never stored, and a repeated block name starts a new empty list.
                string current = null;
                foreach (var item in Objects(blocks))
                {
                    if (item.Type == "BLOCK")
                        Blocks[current = item.Values.First(pair => pair.Code == 2).Value] = new List<DxfObject>();
                    else if (item.Type != "ENDBLK" && current != null)
                        Blocks[current].Add(item);
                }
            }
        }

        public List<(int Code, string Value)> Pairs { get; }

        public Dictionary<string, List<(int Code, string Value)>> Sections { get; } = new Dictionary<string, List<(int, string)>>();

        /// <summary>Record names per table (LAYER, LTYPE, STYLE, DIMSTYLE, BLOCK_RECORD ...).</summary>
        public Dictionary<string, List<string>> Tables { get; } = new Dictionary<string, List<string>>();

        public List<DxfObject> Entities { get; }

        public Dictionary<string, List<DxfObject>> Blocks { get; } = new Dictionary<string, List<DxfObject>>();

        public string Header(string variable)
        {
            // Throws KeyNotFoundException when the file has no HEADER section.
            var header = Sections["HEADER"];
            var index = header.FindIndex(pair => pair.Code == 9 && pair.Value == variable);
            // A variable is stored as a 9/name pair followed by its value pair. The value is taken
            // from the next pair whatever its code, and null is returned when the name is absent.
            return index < 0 ? null : header[index + 1].Value;
        }

        public static DxfFile Read(Stream stream)
        {
            // Reads the text as code page 1252.
            using var reader = new StreamReader(stream, Encoding.GetEncoding(1252));
            var pairs = new List<(int, string)>();
            string code;
            while ((code = reader.ReadLine()) != null)
            {
                // A file with an odd number of lines ends on a code with no value and is rejected.
                var value = reader.ReadLine() ?? throw new InvalidDataException("A group code without a value.");
                // Codes are trimmed because they may carry padding; int.Parse throws
                // FormatException on a code that is not a number. Values are kept exactly as read.
                pairs.Add((int.Parse(code.Trim()), value));
            }
            // Tuple equality compares both the code and the text of the final pair.
            if (pairs.Count == 0 || pairs[pairs.Count - 1] != (0, "EOF"))
                throw new InvalidDataException("The file does not end with EOF.");
            return new DxfFile(pairs);
        }

        public static DxfFile Read(string file)
        {
            using var stream = File.OpenRead(file);
            return Read(stream);
        }

        private static IEnumerable<List<(int Code, string Value)>> Split(List<(int Code, string Value)> pairs, string start, string end)
        {
            // Pairs outside any start/end run are ignored, a run without its end marker is never
            // returned, and a second start marker drops the run collected so far.
            List<(int, string)> current = null;
            foreach (var pair in pairs)
            {
                if (pair.Code == 0 && pair.Value == start)
                    current = new List<(int, string)>();
                else if (pair.Code == 0 && pair.Value == end && current != null)
                {
                    yield return current;
                    current = null;
                }
                else
                    current?.Add(pair);
            }
        }

        /// <summary>
        /// Pairs before the first code-0 pair belong to no object and are dropped.
        /// </summary>
        private static List<DxfObject> Objects(List<(int Code, string Value)> pairs)
        {
            var objects = new List<DxfObject>();
            foreach (var pair in pairs)
            {
                if (pair.Code == 0)
                    objects.Add(new DxfObject(pair.Value));
                else if (objects.Count > 0)
                    objects[objects.Count - 1].Values.Add(pair);
            }
            return objects;
        }
    }

    public sealed class DxfObject
    {
        public DxfObject(string type)
        {
            Type = type;
        }

        public string Type { get; }

        public List<(int Code, string Value)> Values { get; } = new List<(int, string)>();

        /// <summary>
        /// Returns the first value with this code, or null when there is none.
        /// </summary>
        public string this[int code] => Values.FirstOrDefault(pair => pair.Code == code).Value;

        /// <summary>
        /// Invariant culture parses "1.5" the same way in every locale; a missing code gives
        /// double.Parse a null string, which throws.
        /// </summary>
        public double Number(int code) => double.Parse(this[code], System.Globalization.CultureInfo.InvariantCulture);
    }
}
