/*
 * Parses Wavefront OBJ text line by line into a list of elements, one for each object that
 * produced geometry. Vertex positions and texture coordinates accumulate in reader-wide lists,
 * because face and line references index into them across the whole file. Faces and lines go into
 * a GeometryBuilder whose vertices are deduplicated by position and texture pair. An "o" line or
 * the end of the stream flushes the builder into the current element, and Init resets every field
 * at the start of Read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Reader
{
    public sealed class WavefrontObjReader : IWavefrontObjReader
    {
        private readonly CultureInfo _culture = WavefrontObjCulture.Create();
        private readonly GeometryBuilder _builder = new GeometryBuilder();

        /// <summary>
        /// The element that group, material and object lines currently write into; Flush replaces
        /// it with a fresh one.
        /// </summary>
        private ObjElement _currentElement = new ObjElement();
        private readonly List<ObjElement> _elements = new List<ObjElement>();

        /// <summary>
        /// These two lists hold every v and vt value read so far and are cleared only by Init, not
        /// by Flush, so indices keep counting across objects as OBJ numbering requires.
        /// </summary>
        private readonly List<Uv> _currentUvs = new List<Uv>();
        private readonly List<Point3D> _currentVertices = new List<Point3D>();
        /// <summary>
        /// Library names from mtllib lines, also kept across Flush, so each element receives every
        /// library declared before it is flushed.
        /// </summary>
        private readonly List<string> _currentMaterialFiles = new List<string>();
        /// <summary>
        /// Maps a position and texture reference to its index in the current builder, so a corner
        /// shared by several faces is stored once; it is cleared on each Flush because builder
        /// indices restart.
        /// </summary>
        private readonly Dictionary<VertexDescriptor, int> _builderIndexLookup =
            new Dictionary<VertexDescriptor, int>();

        public IReadOnlyList<ObjElement> Read(Stream stream)
        {
            var lineNo = 0;
            try
            {
                Init();
                
                // Decodes as UTF-8 and, through the last argument, leaves the stream open, so the
                // caller still owns and disposes it.
                using (var stringReader = new StreamReader(stream, new UTF8Encoding(false), false, 4096, true))
                {
                    while (!stringReader.EndOfStream)
                    {
                        lineNo++;
                        var line = stringReader.ReadLine();
                        if (string.IsNullOrWhiteSpace(line))
                        {
                            continue;
                        }
                        // Only spaces separate tokens, so tabs do not; blank lines were skipped
                        // above, so data[0] always exists.
                        var data = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        var identifier = data[0];
                        // Vertex normals are dropped; the normal part of a v/vt/vn face reference
                        // is ignored later as well.
                        if (identifier == WavefrontObjIdentifiers.Comment || identifier == WavefrontObjIdentifiers.VertexNormal)
                        {
                            continue;
                        }

                        if (identifier == WavefrontObjIdentifiers.Group)
                        {
                            // Names go to the front, so names from a later g line come before
                            // earlier ones in the same element.
                            _currentElement.GroupNames.InsertRange(0, ParseNames(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.Object)
                        {
                            // Flushing first closes the previous object, so the name lands on the
                            // new element; a previous element with no vertices is discarded along
                            // with its groups and material.
                            Flush();
                            _currentElement.ObjectName = string.Join(" ", ParseNames(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.MatLibDeclaration)
                        {
                            _currentMaterialFiles.InsertRange(0, ParseNames(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.MatLibUsage)
                        {
                            _currentElement.Material = ParseName(data);
                        }
                        else if (identifier == WavefrontObjIdentifiers.Vertex)
                        {
                            _currentVertices.Add(ParseVertex(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.TextureCoordinate)
                        {
                            _currentUvs.Add(ParseVertexTexture(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.Face)
                        {
                            // A face may only reference vertices already read, because
                            // NormalizeIndex checks against the counts so far.
                            _builder.Triangles.Add(CreateTriangleFromFace(data));
                        }
                        else if (identifier == WavefrontObjIdentifiers.Line)
                        {
                            _builder.Lines.InsertRange(_builder.Lines.Count, CreateLines(data));
                        }
                    }

                    Flush();
                }
                
                return _elements.ToArray();
            }
            catch (InvalidDataException ex)
            {
                // Only InvalidDataException is wrapped with the line number; a FormatException or
                // OverflowException from float.Parse or int.Parse passes through without it.
                throw new InvalidDataException($"Error in line {lineNo}", ex);
            }
        }

        public Point3D ParseVertex(string[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException();
            }

            // Accepts x y z, x y z w, or x y z r g b; only the three coordinates are kept.
            if (data.Length != 4 && data.Length != 5 && data.Length != 7)
            {
                throw new InvalidDataException("Vertices with an invalid number of arguments.");
            }

            var x = float.Parse(data[1], _culture);
            var y = float.Parse(data[2], _culture);
            var z = float.Parse(data[3], _culture);

            return new Point3D(x, y, z);
        }

        public Uv ParseVertexTexture(string[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException();
            }

            if (data.Length != 3 && data.Length != 4)
            {
                throw new InvalidDataException("Vertex Texture with an invalid number of components");
            }

            var x = float.Parse(data[1], _culture);
            var y = float.Parse(data[2], _culture);
            return new Uv(x, y);
        }

        public TriangleLookup CreateTriangleFromFace(string[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException();
            }

            // Exactly three references are required, so quads and larger polygons must be
            // triangulated before reading.
            if (data.Length != 4)
            {
                throw new InvalidDataException("Faces with more than three vertices are not supported!");
            }

            var indices = new int[data.Length - 1];
            for (var i = 0; i < data.Length - 1; i++)
            {
                indices[i] = CreateVertexIndexFromBuilder(data[i + 1]);
            }

            return new TriangleLookup(indices[0], indices[1], indices[2]);
        }

        private List<LineLookup> CreateLines(string[] data)
        {
            var lines = new List<LineLookup>();

            if (data is null)
            {
                throw new ArgumentNullException();
            }

            if (data.Length < 3)
            {
                throw new InvalidDataException("Lines need at least two vertices.");
            }

            // A polyline is split into consecutive segments: "l 1 2 3" yields segments 1-2 and
            // 2-3, each given as builder indices.
            var start = CreateVertexIndexFromBuilder(data[1]);

            for (var i = 2; i < data.Length; i++)
            {
                var end = CreateVertexIndexFromBuilder(data[i]);
                lines.Add(new LineLookup(start, end));
                start = end;
            }

            return lines;
        }


        public string[] ParseNames(string[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException();
            }
            if (data.Length < 2)
            {
                throw new InvalidDataException("There needs to be at least one name argument.");
            }

            var names = new string[data.Length - 1];
            for (var i = 0; i < names.Length; i++)
            {
                names[i] = data[i + 1];
            }

            return names;
        }

        public string ParseName(string[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException();
            }

            // Exactly one name is allowed, so a material name containing a space is rejected.
            if (data.Length != 2)
            {
                throw new InvalidDataException("Only one name argument is allowed.");
            }

            return data[1];
        }

        private int CreateVertexIndexFromBuilder(string data)
        {
            var descriptor = ParseVertexDescriptor(data);

            // The first time a pair appears it is appended to the builder; later references to the
            // same pair reuse its index.
            if (!_builderIndexLookup.TryGetValue(descriptor, out var builderIndex))
            {
                builderIndex = _builder.Vertices.Count;

                _builder.Vertices.Add(_currentVertices[descriptor.VertexIndex]);
                if (descriptor.VertexTextureIndex != -1)
                {
                    _builder.Uvs.Add(_currentUvs[descriptor.VertexTextureIndex]);
                }

                // Once any texture coordinate is in the builder, every vertex needs one:
                // referencing 1/1 and then 2 leaves two vertices and one coordinate and throws, as
                // does referencing 2 first and then 1/1.
                if (_builder.Uvs.Count > 0 && _builder.Vertices.Count != _builder.Uvs.Count)
                {
                    throw new InvalidDataException(
                        "Inconsistent number of vertices without texture data and vertices with texture data encountered.");
                }

                _builderIndexLookup.Add(descriptor, builderIndex);
            }

            return builderIndex;
        }


        private VertexDescriptor ParseVertexDescriptor(string data)
        {
            var arguments = data.Split(new[] { '/' });

            if (arguments.Length < 1 || 3 < arguments.Length)
            {
                throw new InvalidDataException("The vertex descriptor has a wrong format.");
            }

            var vertexIndex = NormalizeIndex(int.Parse(arguments[0], _culture), _currentVertices.Count);

            var vertexTextureIndex = -1;
            // An empty middle part, as in 5//2, means no texture and leaves the index at -1.
            if (arguments.Length >= 2 && !string.IsNullOrWhiteSpace(arguments[1]))
            {
                vertexTextureIndex = NormalizeIndex(int.Parse(arguments[1], _culture), _currentUvs.Count);
            }

            return new VertexDescriptor(vertexIndex, vertexTextureIndex);
        }

        private void Flush()
        {
            // An element that produced no vertices is not added, so objects with only names or
            // materials vanish from the result.
            if (_builder.Vertices.Count > 0)
            {
                _currentElement.Geometry = _builder.Build();
                // Prepends every library declared so far in the file, not just those declared
                // since the last flush.
                _currentElement.MaterialFiles.InsertRange(0, _currentMaterialFiles);

                _elements.Add(_currentElement);
            }

            _builder.Reset();
            _builderIndexLookup.Clear();
            _currentElement = new ObjElement();
        }

        private void Init()
        {
            _elements.Clear();
            _currentVertices.Clear();
            _currentUvs.Clear();
            _currentMaterialFiles.Clear();

            _builderIndexLookup.Clear();
            _builder.Reset();

            _currentElement = new ObjElement();
        }

        private int NormalizeIndex(int index, int listCount)
        {
            // OBJ indices are 1-based, and negative ones count back from the items read so far:
            // with 10 vertices, 3 becomes 2, -1 becomes 9, and both 11 and -11 fail the range
            // check.
            if (index < 0)
            {
                index = listCount + index;
            }
            else if (index > 0)
            {
                index--;
            }
            else
            {
                throw new InvalidDataException("The vertex descriptor references needs to be different from 0.");
            }

            if (listCount <= index || index < 0)
            {
                throw new InvalidDataException("The vertex descriptor reference is out of range.");
            }

            return index;
        }


        /// <summary>
        /// Key of _builderIndexLookup: a normalized position index plus a normalized texture index,
        /// or -1 when the reference has no texture.
        /// </summary>
        public readonly struct VertexDescriptor : IEquatable<VertexDescriptor>
        {
            public int VertexIndex { get; }

            public int VertexTextureIndex { get; }


            public VertexDescriptor(int vertexIndex, int vertexTextureIndex)
            {
                VertexIndex = vertexIndex;
                VertexTextureIndex = vertexTextureIndex;
            }

            public override int GetHashCode() => (VertexIndex << 4) ^ (VertexIndex >> 28) ^ VertexTextureIndex;

            public override bool Equals(object obj) =>
                (obj is VertexDescriptor desc) && Equals(desc);

            public bool Equals(VertexDescriptor other) =>
                VertexIndex == other.VertexIndex && VertexTextureIndex == other.VertexTextureIndex;
        }
    }
}
