// Replacement for netDxf's Text (not the real netDxf library): a single-line TEXT entity.
using System;
using System.Collections.Generic;
using netDxf.IO;
using netDxf.Tables;

namespace netDxf.Entities
{
    public sealed class Text : EntityObject
    {
        public Text(string text, Vector2 position, double height, TextStyle style)
        {
            Value = text ?? string.Empty;
            Position = new Vector3(position.X, position.Y, 0);
            Height = height;
            Style = style ?? throw new ArgumentNullException(nameof(style));
        }

        public string Value { get; set; }

        /// <summary>Insertion point: the left end of the base line, or the middle of the text when centred.</summary>
        public Vector3 Position { get; set; }

        public double Height { get; set; }

        public double WidthFactor { get; } = 1;

        /// <summary>Rotation in degrees.</summary>
        public double Rotation { get; set; }

        public TextStyle Style { get; set; }

        /// <summary>Centred horizontally and vertically on the position (dimension texts).</summary>
        internal bool MiddleCenter { get; set; }

        internal override string DxfName => "TEXT";

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            // Without font metrics a character is taken as wide as the text is high.
            var width = Value.Length * Height * WidthFactor;
            var x = MiddleCenter ? Position.X - width / 2 : Position.X;
            var y = MiddleCenter ? Position.Y - Height / 2 : Position.Y;
            var rotation = Rotation * Math.PI / 180;
            foreach (var (dx, dy) in new[] { (0.0, 0.0), (width, 0.0), (width, Height), (0.0, Height) })
            {
                var px = x + dx - Position.X;
                var py = y + dy - Position.Y;
                yield return new Vector2(
                    Position.X + px * Math.Cos(rotation) - py * Math.Sin(rotation),
                    Position.Y + px * Math.Sin(rotation) + py * Math.Cos(rotation));
            }
        }

        internal override void WriteData(DxfWriter writer)
        {
            writer.Write(100, "AcDbText");
            writer.Write(10, Position);
            writer.Write(40, Height);
            writer.Write(1, Value);
            writer.Write(50, Rotation);
            writer.Write(41, WidthFactor);
            writer.Write(7, Style.Name);
            if (MiddleCenter)
            {
                writer.Write(72, 1);
                writer.Write(11, Position);
            }
            writer.Write(100, "AcDbText");
            if (MiddleCenter)
                writer.Write(73, 2);
        }
    }
}
