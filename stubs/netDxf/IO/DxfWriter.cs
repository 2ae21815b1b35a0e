// Part of the replacement for the netDxf library (not the real library): writes DXF group code / value
// pairs as ASCII text and hands out entity handles.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace netDxf.IO
{
    internal sealed class DxfWriter
    {
        private readonly TextWriter _writer;
        private int _nextHandle = 1;

        /// <summary>The encoding of the file: Windows-1252 (ANSI_1252).</summary>
        public static Encoding FileEncoding => Encoding.GetEncoding(1252);

        public DxfWriter(TextWriter writer)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        /// <summary>The next free handle ($HANDSEED).</summary>
        public string HandleSeed => _nextHandle.ToString("X", CultureInfo.InvariantCulture);

        public string NewHandle() => (_nextHandle++).ToString("X", CultureInfo.InvariantCulture);

        public void Write(int code, string value)
        {
            _writer.Write(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            _writer.Write("\r\n");
            _writer.Write(Encode(value ?? string.Empty));
            _writer.Write("\r\n");
        }

        public void Write(int code, int value) => Write(code, value.ToString(CultureInfo.InvariantCulture));

        public void Write(int code, double value) => Write(code, FormatNumber(value));

        /// <summary>Writes a point as the codes code, code + 10 and code + 20 (x, y, z).</summary>
        public void Write(int code, double x, double y, double z)
        {
            Write(code, x);
            Write(code + 10, y);
            Write(code + 20, z);
        }

        public void Write(int code, Vector2 point) => Write(code, point.X, point.Y, 0);

        public void Write(int code, Vector3 point) => Write(code, point.X, point.Y, point.Z);

        internal static string FormatNumber(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                value = 0;
            return value.ToString("0.0###############", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// AC1018 files are single-byte text in the code page the header names (ANSI_1252): characters outside it
        /// are written as the DXF escape \U+XXXX; a line break inside a value would end the value, so it becomes a blank.
        /// </summary>
        private static string Encode(string value)
        {
            var builder = new StringBuilder(value.Length);
            foreach (var character in value)
            {
                if (character == '\r' || character == '\n')
                    builder.Append(' ');
                else if (character > 126 && (character < 0xA0 || character > 0xFF))
                    builder.Append("\\U+").Append(((int)character).ToString("X4", CultureInfo.InvariantCulture));
                else
                    builder.Append(character);
            }
            return builder.ToString();
        }
    }
}
