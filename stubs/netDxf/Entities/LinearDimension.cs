// Replacement for netDxf's LinearDimension (not the real netDxf library): a rotated linear DIMENSION entity
// and the block that draws it (extension lines, dimension line, arrow heads and measurement text).
using System;
using System.Collections.Generic;
using System.Globalization;
using netDxf.IO;
using netDxf.Tables;

namespace netDxf.Entities
{
    public sealed class LinearDimension : EntityObject
    {
        /// <summary>
        /// Measures the distance of the two points along the rotation direction (degrees). The dimension line runs
        /// in that direction at the given offset from the middle of the two points, to the left of the direction.
        /// </summary>
        public LinearDimension(Vector2 firstPoint, Vector2 secondPoint, double offset, double rotation, DimensionStyle style)
        {
            FirstReferencePoint = firstPoint;
            SecondReferencePoint = secondPoint;
            Offset = offset;
            Rotation = rotation;
            Style = style ?? throw new ArgumentNullException(nameof(style));
        }

        public Vector2 FirstReferencePoint { get; set; }

        public Vector2 SecondReferencePoint { get; set; }

        public double Offset { get; set; }

        /// <summary>Direction of the dimension line, in degrees.</summary>
        public double Rotation { get; set; }

        /// <summary>Rotation of the measurement text, in degrees.</summary>
        public double TextRotation { get; set; }

        public DimensionStyle Style { get; set; }

        /// <summary>The measured distance along the rotation direction.</summary>
        public double Measurement => Math.Abs(Vector2.Dot(SecondReferencePoint - FirstReferencePoint, Direction));

        /// <summary>The middle of the measurement text, on the dimension line.</summary>
        public Vector2 TextReferencePoint
        {
            get
            {
                DimensionLinePoints(out var first, out var second);
                return (first + second) * 0.5;
            }
        }

        /// <summary>Name of the block drawing this dimension, set while the document is written.</summary>
        internal string BlockName { get; set; }

        internal override string DxfName => "DIMENSION";

        private Vector2 Direction => new Vector2(Math.Cos(Rotation * Math.PI / 180), Math.Sin(Rotation * Math.PI / 180));

        private Vector2 Normal => new Vector2(-Direction.Y, Direction.X);

        /// <summary>The two measured points projected onto the dimension line.</summary>
        private void DimensionLinePoints(out Vector2 first, out Vector2 second)
        {
            var normal = Normal;
            var linePoint = (FirstReferencePoint + SecondReferencePoint) * 0.5 + normal * Offset;
            first = FirstReferencePoint + normal * Vector2.Dot(linePoint - FirstReferencePoint, normal);
            second = SecondReferencePoint + normal * Vector2.Dot(linePoint - SecondReferencePoint, normal);
        }

        /// <summary>The measurement as text: the style's decimal places, trailing zeros left off, its decimal separator.</summary>
        internal string MeasurementText
        {
            get
            {
                var text = Math.Round(Measurement, Style.LengthPrecision).ToString("0.################", CultureInfo.InvariantCulture);
                return text.Replace('.', Style.DecimalSeparator);
            }
        }

        internal override IEnumerable<Vector2> ExtentPoints()
        {
            DimensionLinePoints(out var first, out var second);
            yield return FirstReferencePoint;
            yield return SecondReferencePoint;
            yield return first;
            yield return second;
        }

        /// <summary>The entities of the dimension's block, in drawing coordinates.</summary>
        internal IReadOnlyList<EntityObject> CreateBlockEntities()
        {
            var entities = new List<EntityObject>();
            DimensionLinePoints(out var first, out var second);
            entities.Add(ExtensionLine(FirstReferencePoint, first));
            entities.Add(ExtensionLine(SecondReferencePoint, second));
            entities.Add(new Line(first, second));

            var length = Math.Sqrt(Vector2.Dot(second - first, second - first));
            if (length > 0)
            {
                var along = (second - first) * (1 / length);
                entities.Add(Arrow(first, along));
                entities.Add(Arrow(second, along * -1));
            }

            entities.Add(new Text(MeasurementText, TextReferencePoint, Style.TextHeight, Style.TextStyle)
            {
                Rotation = TextRotation,
                MiddleCenter = true,
            });
            return entities;
        }

        private Line ExtensionLine(Vector2 measuredPoint, Vector2 linePoint)
        {
            var delta = linePoint - measuredPoint;
            var length = Math.Sqrt(Vector2.Dot(delta, delta));
            var unit = length > 0 ? delta * (1 / length) : Normal;
            return new Line(measuredPoint + unit * Style.ExtLineOffset, linePoint + unit * Style.ExtLineExtend);
        }

        /// <summary>A closed filled arrow head with its tip at the given point, pointing against the given direction.</summary>
        private Solid Arrow(Vector2 tip, Vector2 inward)
        {
            var baseCenter = tip + inward * Style.ArrowSize;
            var side = new Vector2(-inward.Y, inward.X) * (Style.ArrowSize / 6);
            return new Solid(tip, baseCenter + side, baseCenter - side);
        }

        internal override void WriteData(DxfWriter writer)
        {
            DimensionLinePoints(out _, out var second);
            writer.Write(100, "AcDbDimension");
            if (BlockName != null)
                writer.Write(2, BlockName);
            writer.Write(10, second);
            writer.Write(11, TextReferencePoint);
            // Rotated linear dimension (0), its block used by this dimension only (32).
            writer.Write(70, 32);
            writer.Write(71, 5);
            writer.Write(42, Measurement);
            writer.Write(53, TextRotation);
            writer.Write(3, Style.Name);
            writer.Write(100, "AcDbAlignedDimension");
            writer.Write(13, FirstReferencePoint);
            writer.Write(14, SecondReferencePoint);
            writer.Write(50, Rotation);
            writer.Write(100, "AcDbRotatedDimension");
        }
    }
}
