// Replacement for netDxf's DxfDocument (not the real netDxf library): a drawing with its header variables,
// comments and model space entities, saved as an ASCII DXF file (AutoCAD 2004, AC1018) with the tables,
// blocks and objects a DXF reader expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Entities;
using netDxf.Header;
using netDxf.IO;
using netDxf.Tables;

namespace netDxf
{
    public sealed class DxfDocument
    {
        private const string ModelSpaceName = "*Model_Space";
        private const string PaperSpaceName = "*Paper_Space";

        public DxfDocument(DxfVersion version)
        {
            Version = version;
        }

        public DxfVersion Version { get; }

        public HeaderVariables DrawingVariables { get; } = new HeaderVariables();

        /// <summary>Writes a block with the drawing of every dimension (the readers show dimensions from it).</summary>
        public bool BuildDimensionBlocks { get; set; }

        /// <summary>Comment lines (group 999) at the start of the file.</summary>
        public List<string> Comments { get; } = new List<string> { "DXF file written by the netDxf replacement" };

        public DrawingEntities Entities { get; } = new DrawingEntities();

        /// <summary>
        /// Always writes ASCII DXF; netDxf's Save also takes an isBinary flag for binary DXF
        /// output, which this stub leaves out.
        /// </summary>
        public bool Save(string file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            using var stream = File.Create(file);
            return Save(stream);
        }

        /// <summary>Writes the drawing to the stream, which stays open.</summary>
        public bool Save(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // The body is written first, so that the header can give the next free handle.
            var body = new StringWriter();
            var writer = new DxfWriter(body);
            var blocks = CollectBlocks();
            WriteTables(writer, blocks);
            var blockRecords = _blockRecordHandles;
            WriteBlocks(writer, blocks, blockRecords);
            WriteEntities(writer, blockRecords[ModelSpaceName]);
            WriteObjects(writer);

            using var textWriter = new StreamWriter(stream, DxfWriter.FileEncoding, 4096, leaveOpen: true);
            var headerWriter = new DxfWriter(textWriter);
            foreach (var comment in Comments)
                headerWriter.Write(999, comment);
            WriteHeader(headerWriter, writer.HandleSeed);
            textWriter.Write(body.ToString());
            headerWriter.Write(0, "EOF");
            textWriter.Flush();
            return true;
        }

        private Dictionary<string, string> _blockRecordHandles = new Dictionary<string, string>();

        /// <summary>
        /// Only AutoCad2004 maps to a version code here and any other value throws, while netDxf
        /// writes several DXF releases from AutoCad2000 onward.
        /// </summary>
        private static string VersionCode(DxfVersion version) => version switch
        {
            DxfVersion.AutoCad2004 => "AC1018",
            _ => throw new ArgumentOutOfRangeException(nameof(version)),
        };

        private void Extents(out Vector2 min, out Vector2 max)
        {
            var points = Entities.SelectMany(entity => entity.ExtentPoints()).ToList();
            if (points.Count == 0)
            {
                min = default;
                max = default;
                return;
            }
            min = new Vector2(points.Min(point => point.X), points.Min(point => point.Y));
            max = new Vector2(points.Max(point => point.X), points.Max(point => point.Y));
        }

        /// <summary>
        /// Writes just these few header variables and an empty CLASSES section, where netDxf writes
        /// the much larger set of variables held in its HeaderVariables.
        /// </summary>
        private void WriteHeader(DxfWriter writer, string handleSeed)
        {
            Extents(out var min, out var max);
            writer.Write(0, "SECTION");
            writer.Write(2, "HEADER");
            writer.Write(9, "$ACADVER");
            writer.Write(1, VersionCode(Version));
            writer.Write(9, "$DWGCODEPAGE");
            writer.Write(3, "ANSI_1252");
            writer.Write(9, "$INSBASE");
            writer.Write(10, 0, 0, 0);
            writer.Write(9, "$EXTMIN");
            writer.Write(10, min.X, min.Y, 0);
            writer.Write(9, "$EXTMAX");
            writer.Write(10, max.X, max.Y, 0);
            writer.Write(9, "$INSUNITS");
            writer.Write(70, (int)DrawingVariables.InsUnits);
            writer.Write(9, "$HANDSEED");
            writer.Write(5, handleSeed);
            writer.Write(0, "ENDSEC");
            writer.Write(0, "SECTION");
            writer.Write(2, "CLASSES");
            writer.Write(0, "ENDSEC");
        }

        // ========== [ Tables ] ========== //

        private static List<T> Distinct<T>(IEnumerable<T> items, Func<T, string> name) =>
            items.GroupBy(name, StringComparer.OrdinalIgnoreCase).Select(group => group.First()).ToList();

        /// <summary>The model and paper space blocks, then one block per dimension.</summary>
        private List<(string Name, IReadOnlyList<EntityObject> Entities)> CollectBlocks()
        {
            var blocks = new List<(string, IReadOnlyList<EntityObject>)>
            {
                (ModelSpaceName, Array.Empty<EntityObject>()),
                (PaperSpaceName, Array.Empty<EntityObject>()),
            };
            var number = 1;
            foreach (var dimension in Entities.OfType<LinearDimension>())
            {
                dimension.BlockName = BuildDimensionBlocks ? "*D" + number++ : null;
                if (dimension.BlockName != null)
                    blocks.Add((dimension.BlockName, dimension.CreateBlockEntities()));
            }
            return blocks;
        }

        /// <summary>
        /// The tables hold only the layer 0, the ACAD application and the linetypes and styles that
        /// the entities use, and every entity goes on layer 0. netDxf instead writes each layer,
        /// linetype, style and other table entry stored in the document, and its entities may sit
        /// on any layer.
        /// </summary>
        private void WriteTables(DxfWriter writer, List<(string Name, IReadOnlyList<EntityObject> Entities)> blocks)
        {
            var allEntities = Entities.Concat(blocks.SelectMany(block => block.Entities)).ToList();
            var dimensionStyles = Distinct(new[] { DimensionStyle.Default }.Concat(allEntities.OfType<LinearDimension>().Select(dimension => dimension.Style)), style => style.Name);
            var textStyles = Distinct(new[] { TextStyle.Default }
                .Concat(allEntities.OfType<Text>().Select(text => text.Style))
                .Concat(dimensionStyles.Select(style => style.TextStyle)), style => style.Name);
            var linetypes = Distinct(new[] { Linetype.ByBlock, Linetype.ByLayer, Linetype.Continuous }
                .Concat(allEntities.Select(entity => entity.Linetype)), linetype => linetype.Name);

            writer.Write(0, "SECTION");
            writer.Write(2, "TABLES");

            WriteTable(writer, "VPORT", new[] { "*Active" }, (name, handle) =>
            {
                Extents(out var min, out var max);
                var height = Math.Max(max.Y - min.Y, 1) * 1.1;
                writer.Write(100, "AcDbViewportTableRecord");
                writer.Write(2, name);
                writer.Write(70, 0);
                writer.Write(10, 0, 0, 0);
                writer.Write(11, 1, 1, 0);
                writer.Write(12, (min.X + max.X) / 2, (min.Y + max.Y) / 2, 0);
                writer.Write(40, height);
                writer.Write(41, Math.Max((max.X - min.X) * 1.1 / height, 1));
            });

            WriteTable(writer, "LTYPE", linetypes, (linetype, handle) =>
            {
                writer.Write(100, "AcDbLinetypeTableRecord");
                writer.Write(2, linetype.Name);
                writer.Write(70, 0);
                writer.Write(3, linetype.Description);
                writer.Write(72, 65);
                writer.Write(73, linetype.Segments.Count);
                writer.Write(40, linetype.Length);
                foreach (var segment in linetype.Segments)
                {
                    writer.Write(49, segment.Length);
                    writer.Write(74, 0);
                }
            });

            // The layer "0", white/black (colour 7), drawn continuous.
            WriteTable(writer, "LAYER", new[] { "0" }, (name, handle) =>
            {
                writer.Write(100, "AcDbLayerTableRecord");
                writer.Write(2, name);
                writer.Write(70, 0);
                writer.Write(62, 7);
                writer.Write(6, Linetype.Continuous.Name);
                writer.Write(370, -3);
            });

            var textStyleHandles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            WriteTable(writer, "STYLE", textStyles, (style, handle) =>
            {
                textStyleHandles[style.Name] = handle;
                writer.Write(100, "AcDbTextStyleTableRecord");
                writer.Write(2, style.Name);
                writer.Write(70, 0);
                writer.Write(40, 0.0);
                writer.Write(41, 1.0);
                writer.Write(50, 0.0);
                writer.Write(71, 0);
                writer.Write(42, 2.5);
                writer.Write(3, style.Name == TextStyle.Default.Name ? "txt" : style.FontFile);
                writer.Write(4, string.Empty);
            });

            WriteTable(writer, "VIEW", Array.Empty<string>(), (name, handle) => { });
            WriteTable(writer, "UCS", Array.Empty<string>(), (name, handle) => { });

            WriteTable(writer, "APPID", new[] { "ACAD" }, (name, handle) =>
            {
                writer.Write(100, "AcDbRegAppTableRecord");
                writer.Write(2, name);
                writer.Write(70, 0);
            });

            WriteTable(writer, "DIMSTYLE", dimensionStyles, (style, handle) =>
            {
                writer.Write(100, "AcDbDimStyleTableRecord");
                writer.Write(2, style.Name);
                writer.Write(70, 0);
                writer.Write(41, style.ArrowSize);
                writer.Write(42, style.ExtLineOffset);
                writer.Write(44, style.ExtLineExtend);
                writer.Write(77, (int)style.TextVerticalPlacement);
                writer.Write(140, style.TextHeight);
                writer.Write(147, style.TextOffset);
                writer.Write(271, (int)style.LengthPrecision);
                writer.Write(278, (int)style.DecimalSeparator);
                writer.Write(280, (int)style.TextHorizontalPlacement);
                writer.Write(340, textStyleHandles[style.TextStyle.Name]);
            });

            _blockRecordHandles = new Dictionary<string, string>();
            WriteTable(writer, "BLOCK_RECORD", blocks.Select(block => block.Name).ToList(), (name, handle) =>
            {
                _blockRecordHandles[name] = handle;
                writer.Write(100, "AcDbBlockTableRecord");
                writer.Write(2, name);
            });

            writer.Write(0, "ENDSEC");
        }

        private static void WriteTable<T>(DxfWriter writer, string tableName, IReadOnlyList<T> records, Action<T, string> writeRecord)
        {
            var tableHandle = writer.NewHandle();
            writer.Write(0, "TABLE");
            writer.Write(2, tableName);
            writer.Write(5, tableHandle);
            writer.Write(330, "0");
            writer.Write(100, "AcDbSymbolTable");
            writer.Write(70, records.Count);
            if (tableName == "DIMSTYLE")
                writer.Write(100, "AcDbDimStyleTable");
            foreach (var record in records)
            {
                var handle = writer.NewHandle();
                writer.Write(0, tableName);
                // Dimension style records carry their handle under 105 instead of 5.
                writer.Write(tableName == "DIMSTYLE" ? 105 : 5, handle);
                writer.Write(330, tableHandle);
                writer.Write(100, "AcDbSymbolTableRecord");
                writeRecord(record, handle);
            }
            writer.Write(0, "ENDTAB");
        }

        // ========== [ Blocks, entities, objects ] ========== //

        private static void WriteBlocks(DxfWriter writer, List<(string Name, IReadOnlyList<EntityObject> Entities)> blocks, Dictionary<string, string> blockRecordHandles)
        {
            writer.Write(0, "SECTION");
            writer.Write(2, "BLOCKS");
            foreach (var (name, entities) in blocks)
            {
                var recordHandle = blockRecordHandles[name];
                writer.Write(0, "BLOCK");
                writer.Write(5, writer.NewHandle());
                writer.Write(330, recordHandle);
                writer.Write(100, "AcDbEntity");
                if (name == PaperSpaceName)
                    writer.Write(67, 1);
                writer.Write(8, "0");
                writer.Write(100, "AcDbBlockBegin");
                writer.Write(2, name);
                // Anonymous blocks (names starting with *) carry the flag 1.
                writer.Write(70, name.StartsWith("*D", StringComparison.Ordinal) ? 1 : 0);
                writer.Write(10, 0, 0, 0);
                writer.Write(3, name);
                writer.Write(1, string.Empty);
                foreach (var entity in entities)
                    entity.Write(writer, recordHandle);
                writer.Write(0, "ENDBLK");
                writer.Write(5, writer.NewHandle());
                writer.Write(330, recordHandle);
                writer.Write(100, "AcDbEntity");
                if (name == PaperSpaceName)
                    writer.Write(67, 1);
                writer.Write(8, "0");
                writer.Write(100, "AcDbBlockEnd");
            }
            writer.Write(0, "ENDSEC");
        }

        private void WriteEntities(DxfWriter writer, string modelSpaceHandle)
        {
            writer.Write(0, "SECTION");
            writer.Write(2, "ENTITIES");
            foreach (var entity in Entities)
                entity.Write(writer, modelSpaceHandle);
            writer.Write(0, "ENDSEC");
        }

        /// <summary>
        /// The objects section holds only a root dictionary and an empty ACAD_GROUP dictionary,
        /// while netDxf also writes layouts and its other named dictionaries.
        /// </summary>
        private static void WriteObjects(DxfWriter writer)
        {
            var rootHandle = writer.NewHandle();
            var groupHandle = writer.NewHandle();
            writer.Write(0, "SECTION");
            writer.Write(2, "OBJECTS");
            writer.Write(0, "DICTIONARY");
            writer.Write(5, rootHandle);
            writer.Write(330, "0");
            writer.Write(100, "AcDbDictionary");
            writer.Write(281, 1);
            writer.Write(3, "ACAD_GROUP");
            writer.Write(350, groupHandle);
            writer.Write(0, "DICTIONARY");
            writer.Write(5, groupHandle);
            writer.Write(330, rootHandle);
            writer.Write(100, "AcDbDictionary");
            writer.Write(281, 1);
            writer.Write(0, "ENDSEC");
        }
    }
}
