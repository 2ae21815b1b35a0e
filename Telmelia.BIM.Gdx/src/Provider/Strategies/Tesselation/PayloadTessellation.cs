/*
 * Holds the ordered, tagged geometry parts produced for one payload. It also offers a shared empty
 * instance, a deep copy of the geometries and text output. ToString picks its mode from the
 * format's first character. One mode sums vertex, triangle and line counts over all parts. The
 * other lists each part and hands its geometry to the geometry's own formatter at a deeper indent.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// The result of a tesselation process of a <see cref="NodePayload"/>.
    /// </summary>
    /// <seealso cref="PayloadTessellationPart"/>
    /// <seealso cref="PayloadTessellationBuilder"/>
    public sealed class PayloadTessellation
    {
        /// <summary>
        /// Built through the params constructor with no arguments, so Parts is an empty array.
        /// IsEmpty is true because All over no parts returns true.
        /// </summary>
        public static readonly PayloadTessellation Empty = new PayloadTessellation();

        public IReadOnlyList<PayloadTessellationPart> Parts { get; }

        /// <summary>
        /// True if all parts are empty.
        /// </summary>
        public bool IsEmpty => this.Parts.All(part => part.Geometry.IsEmpty);

        public PayloadTessellation(IReadOnlyList<PayloadTessellationPart> parts)
        {
            this.Parts = parts ?? throw new ArgumentNullException(nameof(parts));
        }

        /// <summary>
        /// The cast picks the list constructor rather than calling this overload again. An explicit
        /// null array still throws there.
        /// </summary>
        public PayloadTessellation(params PayloadTessellationPart[] parts)
            : this((IReadOnlyList<PayloadTessellationPart>)parts)
        {

        }

        /// <summary>
        /// Each geometry is copied through GeometryLookup's copy constructor. Tags are carried over
        /// as the same references.
        /// </summary>
        public PayloadTessellation CloneGeometry()
        {
            var partsClone = new PayloadTessellationPart[this.Parts.Count];
            for (var i = 0; i < partsClone.Length; i++)
            {
                partsClone[i] = this.Parts[i].CloneGeometry();
            }

            return new PayloadTessellation(partsClone);
        }

        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new FormatException("Format is empty.");
            }

            var builder = new StringBuilder();
            // Only the first character selects the mode. For 'F' the remainder is the indent, so
            // "F  " indents by two spaces, while 'C' and 'G' ignore any remainder.
            switch (format[0])
            {
                case 'C':
                case 'G':
                    this.AppendCounts(builder);
                    break;
                case 'F':
                    this.AppendFull(builder, format.Substring(1));
                    break;
                default:
                    throw new FormatException("Invalid format: '" + format + "'.");
            }

            return builder.ToString();
        }

        /// <summary>
        /// For example, parts with 8 vertices, 12 triangles and 0 lines and with 4, 2 and 1 give
        /// "12V 14T 1L".
        /// </summary>
        private void AppendCounts(StringBuilder builder)
        {
            var countVertices = 0;
            var countTriangles = 0;
            var countLines = 0;
            foreach (var part in this.Parts)
            {
                var geometry = part.Geometry;
                countVertices += geometry.Vertices.Length;
                countTriangles += geometry.Triangles.Length;
                countLines += geometry.Lines.Length;
            }

            builder.Append(countVertices).Append("V ");
            builder.Append(countTriangles).Append("T ");
            builder.Append(countLines).Append('L');
        }

        private void AppendFull(StringBuilder builder, string indent)
        {
            // The part header uses the given indent. The tag line and the geometry go four spaces
            // deeper, and the geometry gets "F" plus that indent in the same format convention.
            var indented = indent + "    ";
            var detailedFormat = "F" + indented;
            for (var i = 0; i < this.Parts.Count; i++)
            {
                var part = this.Parts[i];
                builder.Append(indent).Append("Part ").Append(i).AppendLine(":");
                builder.Append(indented).Append("PartTag = ");
                builder.AppendLine(part.Tag?.ToString() ?? "null");
                builder.Append(part.Geometry.ToString(detailedFormat));
            }
        }
    }
}
