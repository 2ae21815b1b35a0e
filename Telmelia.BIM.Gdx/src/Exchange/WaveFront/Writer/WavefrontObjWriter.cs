namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Core.Geometry;

    /// <summary>
    /// Represents a writer capable of serializing object definitions formatted according
    /// to Wavefront technology.
    /// </summary>
    public sealed class WavefrontObjWriter : IDisposable
    {
        private readonly StreamWriter _writer;
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Numbers use invariant formatting so decimals are always written with a dot.
        /// </summary>
        private readonly CultureInfo _culture = WavefrontObjCulture.Create();

        public WavefrontObjWriter(Stream target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            var utf8 = new UTF8Encoding(false);
            // The target stream is left open on disposal and lines end with a single line feed.
            _writer = new StreamWriter(target, utf8, 4096, true)
            {
                NewLine = "\n"
            };
        }

        ~WavefrontObjWriter()
        {
            // The finaliser never flushes; only an explicit Dispose writes pending text.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing || IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            _writer.Flush();
            _writer.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Writes raw representation of the data. Used only for special occasions.
        /// </summary>
        /// <param name="data">String data representation. Must not contain new line characters.</param>
        public void WriteRaw(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException("data");
            }

            _writer.Write(data);
        }

        /// <summary>
        /// Writes a comment to the stream.
        /// </summary>
        public void WriteComment(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                throw new ArgumentNullException("comment");
            }

            _writer.WriteLine($@"{WavefrontObjIdentifiers.Comment} {comment}");
        }

        /// <summary>
        /// Writes an object definition to the stream.
        /// </summary>
        public void WriteObject(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _writer.WriteLine($@"{WavefrontObjIdentifiers.Object} {name}");
        }

        /// <summary>
        /// Writes a group to the stream.
        /// </summary>
        public void WriteGroup(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _writer.WriteLine($@"{WavefrontObjIdentifiers.Group} {name}");
        }

        /// <summary>
        /// Writes a geometry to the stream.
        /// </summary>
        public void WriteGeometry(GeometryLookup geometry)
        {
            // Both vertices and triangles must be present, otherwise an ArgumentException is
            // thrown.
            if (geometry.Vertices == null || !geometry.Vertices.Any())
            {
                throw new ArgumentException("geometry");
            }

            if (geometry.Triangles == null || !geometry.Triangles.Any())
            {
                throw new ArgumentException("geometry");
            }

            // Write vertices.
            foreach (var vertex in geometry.Vertices)
            {
                _writer.WriteLine($@"{WavefrontObjIdentifiers.Vertex} {vertex.X.ToString(_culture)} {vertex.Y.ToString(_culture)} {vertex.Z.ToString(_culture)}");
            }

            // Write triangles. Negative indicies are relative to the vertices written above.
            foreach (var triangle in geometry.Triangles)
            {
                // Relative index is vertex count minus the zero-based index; with 4 vertices,
                // index 0 becomes -4 and index 3 becomes -1.
                _writer.WriteLine($@"{WavefrontObjIdentifiers.Face} -{(geometry.Vertices.Length - triangle.A).ToString(_culture)} -{(geometry.Vertices.Length - triangle.B).ToString(_culture)} -{(geometry.Vertices.Length - triangle.C).ToString(_culture)}");
            }
        }

        /// <summary>
        /// Writes a linear geometry to the stream.
        /// </summary>
        public void WriteLines(GeometryLookup geometry)
        {
            // Only vertices are validated; an empty Lines set writes vertices alone.
            if (geometry.Vertices == null || !geometry.Vertices.Any())
            {
                throw new ArgumentException("geometry");
            }

            // Write vertices.
            foreach (var vertex in geometry.Vertices)
            {
                _writer.WriteLine($@"{WavefrontObjIdentifiers.Vertex} {vertex.X.ToString(_culture)} {vertex.Y.ToString(_culture)} {vertex.Z.ToString(_culture)}");
            }
            
            // Write edges.
            foreach (var edge in geometry.Lines)
            {
                // Same relative indexing as faces, so lines refer only to vertices written by this
                // call.
                _writer.WriteLine($@"{WavefrontObjIdentifiers.Line} -{(geometry.Vertices.Length - edge.A).ToString(_culture)} -{(geometry.Vertices.Length - edge.B).ToString(_culture)}");
            }
        }

        /// <summary>
        /// Writes a definition to the stream to the associated material. Material must have a .mtl file
        /// extension. Use <see cref="MaterialFormatSpecification.Id"/> to declare it.
        /// </summary>
        /// <param name="matlib">Material library name.</param>
        /// <exception cref="ArgumentNullException">Whenever name is null or empty.</exception>
        public void WriteMatLibDeclaration(string matlib)
        {
            if (string.IsNullOrEmpty(matlib))
            {
                throw new ArgumentNullException("matlib");
            }

            // The .mtl extension is always appended, so pass the name without it.
            _writer.WriteLine($@"{WavefrontObjIdentifiers.MatLibDeclaration} {matlib}.mtl");
        }
        
        /// <summary>
        /// Writes a definition to the stream to use given material for next geometry definitions.
        /// </summary>
        /// <param name="material">Material name.</param>
        /// <exception cref="ArgumentNullException">Whenever name is null or empty.</exception>
        public void WriteMatLibUsage(string material)
        {
            if (string.IsNullOrEmpty(material))
            {
                throw new ArgumentNullException("material");
            }

            // Applies to all geometry written after this line until the next usage statement.
            _writer.WriteLine($@"{WavefrontObjIdentifiers.MatLibUsage} {material}");
        }

        public void Flush()
        {
            _writer.Flush();
        }
    }
}
