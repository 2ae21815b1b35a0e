using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// Helps with building a GeometryLookup.
    /// </summary>
    public sealed class GeometryBuilder : ITransformable
    {
        /// <summary>
        /// A list of vertices for the geometry.
        /// </summary>
        public List<Point3D> Vertices { get; } = new List<Point3D>();

        /// <summary>
        /// List of triangles.
        /// </summary>
        public List<TriangleLookup> Triangles { get; } = new List<TriangleLookup>();

        /// <summary>
        /// List of lines.
        /// </summary>
        public List<LineLookup> Lines { get; } = new List<LineLookup>();

        /// <summary>
        /// List of UVs.
        /// </summary>
        public List<Uv> Uvs { get; } = new List<Uv>();

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public GeometryBuilder() { }

        /// <summary>
        /// Creates instance by copying existing LookupEntry.
        /// </summary>
        /// <param name="from"></param>
        public GeometryBuilder(GeometryLookup from) : this()
        {
            Append(from);
        }

        /// <summary>
        /// Adding fan to the builder. Usefult for adding top/bottom cover.
        /// </summary>
        /// <param name="indices">Ordered indexes of the boundary.</param>
        /// <exception cref="ArgumentNullException">Thrown when indexes array is null.</exception>
        public void Fan(params int[] indices)
        {
            // A fan shares indices[0] with every triangle. For example, [0,1,2,3] gives (0,1,2)
            // and (0,2,3). Fewer than three indices add nothing.
            if (indices == null) throw new ArgumentNullException(nameof(indices));

            for (int i = 0; i < indices.Length - 2; i++)
            {
                Triangles.Add(new TriangleLookup(indices[0], indices[i + 1], indices[i + 2]));
            }
        }

        /// <summary>
        /// Helper function for creating strip triangles.
        /// </summary>
        /// <param name="indices">Ordered indexes of the points.</param>
        /// <exception cref="ArgumentNullException">Thrown when indexes array is null.</exception>
        public void Strip(params int[] indices)
        {
            if (indices == null) throw new ArgumentNullException(nameof(indices));

            // Odd steps swap the last two indices so that every triangle keeps the same winding.
            // For example, [0,1,2,3] gives (0,1,2) and (1,3,2).
            for (int i = 0; i < indices.Length - 2; i++)
            {
                Triangles.Add(i % 2 == 0
                    ? new TriangleLookup(indices[i], indices[i + 1], indices[i + 2])
                    : new TriangleLookup(indices[i], indices[i + 2], indices[i + 1]));
            }
        }

        /// <summary>
        /// Helper function for quads from two strips (for horizontal planes)
        /// ACD  CD  D
        ///  | \ | \ |
        /// BBB AB  AD
        /// </summary>
        /// <param name="i0">Index 1</param>
        /// <param name="i1">Index 2</param>
        /// <param name="i2">Index 3</param>
        /// <param name="i3">Index 4</param>
        public void Quad(int i0, int i1, int i2, int i3)
        {
            // Both triangles share the diagonal i0-i2 and keep the winding i0, i1, i2, i3.
            Triangles.Add(new TriangleLookup(i0, i1, i2));
            Triangles.Add(new TriangleLookup(i2, i3, i0));
        }

        /// <summary>
        /// Adding multiple triangles to the builder
        /// </summary>
        /// <param name="vertices">
        /// Points of the triangles.
        /// The count of the points will be subtracted remainder left on EuclideanDiv3.
        /// </param>
        public void AppendTriangles(IEnumerable<Point3D> vertices)
        {
            if (vertices == null) throw new ArgumentNullException(nameof(vertices));

            // The new triangles index the appended vertices, so numbering starts after the
            // vertices already present.
            var index = Vertices.Count;
            Vertices.AddRange(vertices);
            // Only complete triples of the appended vertices ("points") form the triangles
            var end = Vertices.Count - ((Vertices.Count - index) % 3);

            // Example: with 4 existing vertices and 7 appended, end = 11 - 1 = 10. This gives
            // (4,5,6) and (7,8,9), and vertex 10 stays in Vertices without a triangle. C#
            // evaluates the index++ arguments left to right.
            while (index < end)
            {
                Triangles.Add(new TriangleLookup(index++, index++, index++));
            }
        }

        /// <summary>
        /// Builds the lookup entry from the current source.
        /// </summary>
        /// <returns>Newly created instance of the lookup class.</returns>
        public GeometryLookup Build()
        {
            // The lists are copied into new arrays, so later builder changes do not reach the
            // built lookup. Build throws if Uvs is non-empty and its count differs from Vertices.
            return new GeometryLookup(Vertices.ToArray(), Triangles.ToArray(), Lines.ToArray(), Uvs.ToArray());
        }

        /// <summary>
        /// Clears all internal lists.
        /// </summary>
        public void Reset()
        {
            Vertices.Clear();
            Triangles.Clear();
            Lines.Clear();
            Uvs.Clear();
        }

        /// <summary>
        /// Transforms the vertices.
        /// </summary>
        /// <param name="matrix">Matrix to apply.</param>
        public void Transform(Matrix3D matrix)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                // Only positions change. Triangle and line indices and UVs stay as they are.
                Vertices[i] = matrix * Vertices[i];
            }
        }

        /// <summary>
        /// Appends data from a lookup.
        /// </summary>
        /// <param name="lookup">Lookup to append.</param>
        public void Append(GeometryLookup lookup)
        {
            // The appended indices are shifted by the current vertex count so that they point at
            // the lookup's vertices after they are added.
            var offset = Vertices.Count;

            foreach (var vertex in lookup.Vertices)
            {
                Vertices.Add(vertex);
            }

            foreach (var triangle in lookup.Triangles)
            {
                Triangles.Add(new TriangleLookup(offset + triangle.A, offset + triangle.B, offset + triangle.C));
            }

            foreach (var line in lookup.Lines)
            {
                Lines.Add(new LineLookup(offset + line.A, offset + line.B));
            }

            // UVs are appended as they are. Mixing lookups with and without UVs leaves the counts
            // unequal, and Build then throws.
            foreach (var uv in lookup.Uvs)
            {
                Uvs.Add(uv);
            }
        }
    }
}
