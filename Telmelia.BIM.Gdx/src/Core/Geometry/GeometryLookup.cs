using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Text;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// Contains vertices and indices for a mesh.
    /// </summary>
    public sealed class GeometryLookup : ITransformable
    {
        /// <summary>
        /// Returns an empty GeometryLookup of zero count.
        /// </summary>
        /// <returns>New instance of GeometryLookup with zero entires.</returns>
        public static GeometryLookup Empty() => new GeometryLookup(0, 0, 0, false);

        /// <summary>
        /// Returns true if there are no vertices, false otherwise.
        /// </summary>
        public bool IsEmpty => Vertices.Length == 0;

        /// <summary>
        /// Vertices of the geometry.
        /// </summary>
        public Point3D[] Vertices { get; }
        /// <summary>
        /// Triangles of the geometry.
        /// </summary>
        public TriangleLookup[] Triangles { get; }
        /// <summary>
        /// Lines of the geometry.
        /// </summary>
        public LineLookup[] Lines { get; }
        /// <summary>
        /// Vertex UV coordinates.
        /// </summary>
        public Uv[] Uvs { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="GeometryLookup" /> using the
        /// specified vertices, triangles, lines and uvs.
        /// </summary>
        /// <param name="vertices">Vertices.</param>
        /// <param name="triangles">Triangles.</param>
        /// <param name="lines">Lines.</param>
        /// <param name="uvs">Uv.</param>
        public GeometryLookup(Point3D[] vertices, TriangleLookup[] triangles, LineLookup[] lines, Uv[] uvs)
        {
            // Uvs must either be empty or hold one entry per vertex. ToString and AppendFull rely
            // on this.
            if (vertices == null) throw new ArgumentNullException(nameof(vertices));
            if (uvs == null) throw new ArgumentNullException(nameof(uvs));

            if (uvs.Length != 0 && uvs.Length != vertices.Length)
            {
                throw new ArgumentException("Length of the uvs array must be 0 or vertices.Length.", nameof(uvs));
            }

            // The arrays are stored, not copied. Transform therefore also changes the caller's
            // vertex array. Use the copy constructor for an independent instance.
            Vertices = vertices;
            Triangles = triangles ?? throw new ArgumentNullException(nameof(triangles));
            Lines = lines ?? throw new ArgumentNullException(nameof(lines));
            Uvs = uvs;
        }

        /// <summary>
        /// Copyies content from the other instance.
        /// </summary>
        /// <param name="other">Source instance of the copying.</param>
        public GeometryLookup(GeometryLookup other)
            : this((Point3D[])other.Vertices.Clone(), (TriangleLookup[])other.Triangles.Clone(),
                (LineLookup[])other.Lines.Clone(), (Uv[])other.Uvs.Clone())
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="GeometryLookup" /> using the
        /// specified vertexCount, triangleCount and lineCount.
        /// </summary>
        /// <param name="vertexCount">Vertex count.</param>
        /// <param name="triangleCount">Triangle count.</param>
        /// <param name="lineCount">Line count.</param>
        public GeometryLookup(int vertexCount, int triangleCount, int lineCount, bool uv)
            : this(new Point3D[vertexCount], new TriangleLookup[triangleCount], new LineLookup[lineCount], new Uv[uv ? vertexCount : 0]) 
        { }

        /// <summary>
        /// Transforms vertices by transformation matrix.
        /// </summary>
        /// <param name="matrix">Matrix to apply.</param>
        public void Transform(Matrix3D matrix)
        {
            if (Vertices == null)
            {
                return;
            }

            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i] = matrix * Vertices[i];
            }
        }

        /// <summary>
        /// Default format
        /// </summary>
        /// <returns>2V+U 0T 0L</returns>
        public override string ToString() => ToString("G");
        /// <summary>
        /// Formats the geometry (en-US)
        /// </summary>
        /// <param name="format">Format for the string</param>
        /// <returns>The string ready to be displayed</returns>
        /// <exception cref="FormatException">Thrown when format is not valid.</exception>
        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format))
                throw new FormatException("Format is empty.");

            var sb = new StringBuilder();

            // Only the first character chooses the format. 'C' and 'G' are the same. After 'F',
            // the rest of the string is used as the indent, so "F  " indents by two spaces.
            var c = format[0];

            switch (c)
            {
                case 'C':
                case 'G':
                    AppendCounts(sb);
                    break;
                case 'F':
                    AppendFull(sb, format.Substring(1));
                    break;
                default:
                    throw new FormatException($"Invalid format: '{format}'.");
            }

            return sb.ToString();
        }

        #region To String Helpers

        /// <summary>
        /// 2V+U 0T 0L - only counts
        /// </summary>
        private void AppendCounts(StringBuilder builder)
        {
            builder.Append(Vertices.Length).Append('V');

            // With zero vertices and zero UVs the lengths are equal, so empty geometry prints
            // "0V+U 0T 0L".
            if (Uvs.Length == Vertices.Length)
            {
                builder.Append("+U");
            }

            builder.Append(' ');
            builder.Append(Triangles.Length).Append("T ");
            builder.Append(Lines.Length).Append('L');
        }

        private void AppendFull(StringBuilder builder, string indent)
        {
            var max = Math.Max(Math.Max(Vertices.Length, Triangles.Length), Lines.Length);
            // The clamp to at least 2 keeps Log10 above zero, so the width is never 0 or negative.
            // Example: a largest count of 120 gives a width of ceil(2.08) = 3. A count of 10 gives
            // a width of 1, which fits indices 0 to 9.
            max = Math.Max(2, max);
            int width = (int)Math.Ceiling(Math.Log10(max));
            string baseFormat = indent + "{0," + width + "}: ";
            string format = baseFormat + "{1}" + Environment.NewLine;

            builder.Append(indent).AppendLine($"Vertices ({Vertices.Length}):");
            if (Uvs.Length == 0)
            {
                for (int i = 0; i < Vertices.Length; i++)
                {
                    builder.AppendFormat(format, i, Vertices[i]);
                }
            }
            else
            {
                string uvFormat = baseFormat + "{1} {2}" + Environment.NewLine;
                for (int i = 0; i < Vertices.Length; i++)
                {
                    builder.AppendFormat(uvFormat, i, Vertices[i], Uvs[i]);
                }
            }

            builder.Append(indent).AppendLine($"Triangles ({Triangles.Length}):");
            for (int i = 0; i < Triangles.Length; i++)
            {
                builder.AppendFormat(format, i, Triangles[i]);
            }

            builder.Append(indent).AppendLine($"Lines ({Lines.Length}):");
            for (int i = 0; i < Lines.Length; i++)
            {
                builder.AppendFormat(format, i, Lines[i]);
            }
        }
        #endregion
    }
}
