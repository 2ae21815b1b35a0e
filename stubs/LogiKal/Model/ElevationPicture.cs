// Stand-in for the LogiKal program (not the real LogiKal): draws the preview of an elevation, its
// outline scaled into the requested size (frame, a sash line per instance, optional dimension lines),
// as PNG, JPEG, BMP or a Windows metafile.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LogiKal.StandIn.Model
{
    internal static class ElevationPicture
    {
        /// <summary>Lines of the drawing in picture coordinates (x1, y1, x2, y2).</summary>
        private static List<int[]> Lines(ElevationRecord elevation, int width, int height, bool withDimensions)
        {
            var margin = withDimensions ? Math.Max(8, Math.Min(width, height) / 8) : 2;
            var availableWidth = Math.Max(1, width - 2 * margin);
            var availableHeight = Math.Max(1, height - 2 * margin);
            var elevationWidth = elevation.Width > 0 ? elevation.Width : 1.0;
            var elevationHeight = elevation.Height > 0 ? elevation.Height : 1.0;
            var scale = Math.Min(availableWidth / elevationWidth, availableHeight / elevationHeight);
            var frameWidth = Math.Max(1, (int)(elevationWidth * scale));
            var frameHeight = Math.Max(1, (int)(elevationHeight * scale));
            var left = margin + (availableWidth - frameWidth) / 2;
            var top = margin + (availableHeight - frameHeight) / 2;
            var right = left + frameWidth;
            var bottom = top + frameHeight;

            var lines = new List<int[]>
            {
                new[] { left, top, right, top }, new[] { right, top, right, bottom },
                new[] { right, bottom, left, bottom }, new[] { left, bottom, left, top }
            };
            var fields = Math.Max(1, elevation.Instances.Count);
            for (var field = 1; field < fields; field++)
            {
                var x = left + frameWidth * field / fields;
                lines.Add(new[] { x, top, x, bottom });
            }
            if (withDimensions)
            {
                lines.Add(new[] { left, bottom + margin / 2, right, bottom + margin / 2 });
                lines.Add(new[] { right + margin / 2, top, right + margin / 2, bottom });
            }
            return lines;
        }

        public static byte[] Raster(ElevationRecord elevation, int width, int height, bool withDimensions, ImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                using (var pen = new Pen(Color.Black))
                {
                    graphics.Clear(Color.White);
                    foreach (var line in Lines(elevation, width, height, withDimensions))
                    {
                        graphics.DrawLine(pen, line[0], line[1], line[2], line[3]);
                    }
                }
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, format);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>A placeable Windows metafile (WMF) holding the lines of the drawing.</summary>
        public static byte[] Metafile(ElevationRecord elevation, int width, int height, bool withDimensions)
        {
            var records = new List<short[]>
            {
                new short[] { 0x020B, 0, 0 },                                     // SETWINDOWORG y, x
                new short[] { 0x020C, (short)height, (short)width },              // SETWINDOWEXT y, x
                new short[] { 0x02FA, 0, 1, 0, 0, 0 },                            // CREATEPENINDIRECT solid, width 1, black
                new short[] { 0x012D, 0 }                                         // SELECTOBJECT pen
            };
            foreach (var line in Lines(elevation, width, height, withDimensions))
            {
                records.Add(new short[] { 0x0214, (short)line[1], (short)line[0] }); // MOVETO y, x
                records.Add(new short[] { 0x0213, (short)line[3], (short)line[2] }); // LINETO y, x
            }
            records.Add(new short[] { 0x0000 });                                   // EOF

            var recordWords = 0;
            var maxRecord = 0;
            foreach (var record in records)
            {
                var size = 2 + record.Length;
                recordWords += size;
                maxRecord = Math.Max(maxRecord, size);
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // Placeable header; the checksum is the XOR of its first ten words.
                var header = new ushort[] { 0xCDD7, 0x9AC6, 0, 0, 0, (ushort)width, (ushort)height, 96, 0, 0 };
                ushort checksum = 0;
                foreach (var word in header)
                {
                    writer.Write(word);
                    checksum ^= word;
                }
                writer.Write(checksum);

                // META_HEADER: memory metafile, 9 words header, version 3.0.
                writer.Write((ushort)1);
                writer.Write((ushort)9);
                writer.Write((ushort)0x0300);
                writer.Write((uint)(9 + recordWords));
                writer.Write((ushort)1);
                writer.Write((uint)maxRecord);
                writer.Write((ushort)0);

                foreach (var record in records)
                {
                    writer.Write((uint)(2 + record.Length));
                    foreach (var word in record)
                    {
                        writer.Write(word);
                    }
                }
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
