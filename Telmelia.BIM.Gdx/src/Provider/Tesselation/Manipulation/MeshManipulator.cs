using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Linq;

namespace Telmelia.BIM.Gdx.Provider.Tesselation.Manipulation
{
    /// <summary>
    /// Edits the vertices, triangles and lines of a GeometryBuilder in place.
    /// </summary>
    public sealed class MeshManipulator
    {
        public GeometryBuilder Mesh { get; }

        public MeshManipulator(GeometryBuilder mesh)
        {
            this.Mesh = mesh;
        }

        /// <summary>
        /// Moves every vertex on or in front of the plane along the direction until it lies on the
        /// plane; vertices behind the plane stay where they are.
        /// </summary>
        public void ProjectAlongAxis(Plane plane, Vector3D direction)
        {
            // Normalize the defining vectors.
            direction = direction.Normalized;
            var planePoint = plane.PointOnPlane;
            var planeNormal = plane.Normal.Normalized;

            // Check that the plane is not parallel to the projection axis.
            if (Math.Abs(planeNormal.GetScalarProduct(direction)) < 0.08715574274)
            {
                throw new ArgumentException("Projection axis is nearly orthogonal to the plane normal.");
            }

            // The derivative of the implicit plane equation with respect to a translation along the axis.
            var derivativeFactor = 1.0 / planeNormal.GetScalarProduct(direction);

            var vertices = this.Mesh.Vertices;
            for (var i = 0; i < vertices.Count; ++i)
            {
                var vert = vertices[i];

                // Get the distance from the plane.
                var edgeDistance = planeNormal.GetScalarProduct(planePoint - vert);

                // If behind the plane, do nothing.
                if (edgeDistance > 0)
                {
                    continue;
                }

                var projectionTranslation = edgeDistance * derivativeFactor;

                vertices[i] = vert + (projectionTranslation * direction);
            }
        }

        /// <summary>
        /// Merges vertices closer than epsilon, then rewrites triangle and line indices to the
        /// merged set. UVs are merged together with their vertices only when there is one UV per
        /// vertex.
        /// </summary>
        public void MergeDuplicateVertices(double epsilon)
        {
            var strategy = new BIM.Gdx.Provider.Tesselation.Merge.KdTreeMergeStrategy(epsilon);

            var vertexData = new BIM.Gdx.Provider.Tesselation.Merge.Vertex[this.Mesh.Vertices.Count];
            var isUvUsed = this.Mesh.Uvs.Count > 0 && this.Mesh.Vertices.Count == this.Mesh.Uvs.Count;
            if (isUvUsed)
            {
                for (var i = 0; i < this.Mesh.Vertices.Count; i++)
                {
                    vertexData[i] = new Tesselation.Merge.VertexWithUv(this.Mesh.Vertices[i], this.Mesh.Uvs[i]);
                }
            }
            else
            {
                for (var i = 0; i < this.Mesh.Vertices.Count; i++)
                {
                    vertexData[i] = new Tesselation.Merge.Vertex(this.Mesh.Vertices[i]);
                }
            }

            // The strategy reorders vertexData so the unique vertices come first;
            // Take(UniqueCount) relies on that order.
            var result = strategy.Merge(vertexData);

            // Replace by merged results.
            this.Mesh.Vertices.Clear();
            this.Mesh.Vertices.AddRange(vertexData.Select(v => v.Point).Take(result.UniqueCount));
            if (isUvUsed)
            {
                this.Mesh.Uvs.Clear();
                this.Mesh.Uvs.AddRange(vertexData.OfType<Tesselation.Merge.VertexWithUv>().Select(v => v.Uv).Take(result.UniqueCount));
            }

            // Triangles may become degenerate after remapping; RemoveDegenerateFaces removes them.
            for (var i = 0; i < this.Mesh.Triangles.Count; i++)
            {
                var triangle = this.Mesh.Triangles[i];
                this.Mesh.Triangles[i] = new TriangleLookup(result.NewIndices[triangle.A], result.NewIndices[triangle.B], result.NewIndices[triangle.C]);
            }

            for (var i = 0; i < this.Mesh.Lines.Count; i++)
            {
                var line = this.Mesh.Lines[i];
                this.Mesh.Lines[i] = new LineLookup(result.NewIndices[line.A], result.NewIndices[line.B]);
            }
        }

        /// <summary>
        /// Remove all faces which have at least two indices in common.
        /// </summary>
        /// <remarks>
        /// Please note that faces with no geometric area are not removed.
        /// </remarks>
        public void RemoveDegenerateFaces()
        {
            // Only index equality counts, so run this after MergeDuplicateVertices so that
            // coincident points share an index.
            this.Mesh.Triangles.RemoveAll(t => t.A == t.B || t.B == t.C || t.C == t.A);
        }

        /// <summary>
        /// Appends edges between faces which have at least normals angle no less than maxCreaseAngle.
        /// </summary>
        /// <param name="maxCreaseAngle">In radians.</param>
        public void AppendSignificantEdges(double maxCreaseAngle)
        {
            var points = this.Mesh.Vertices;
            var cosMaxCreaseAngle = Math.Cos(maxCreaseAngle);

            var normals = new System.Collections.Generic.Dictionary<LineLookup, Vector3D>();
            void ProcessEdge(int a, int b, Vector3D n)
            {
                // The key is ordered as (min, max), so the two triangles that share an edge hit
                // the same key whatever their winding.
                var edge = a < b ? new LineLookup(a, b) : new LineLookup(b, a);
                if (normals.TryGetValue(edge, out var other))
                {
                    // With consistent winding a neighbour's normal points back against this
                    // traversal, hence the negation. Example: for a crease angle of 0.5 rad the
                    // cosine is about 0.878, so coplanar faces (-n·other = 1) drop the edge.
                    if (-n.GetScalarProduct(other) < cosMaxCreaseAngle)
                    {
                        // After removal, a third triangle on the same edge re-adds it as if it
                        // were new.
                        normals.Remove(edge);
                    }
                }
                else
                {
                    normals.Add(edge, n);
                }
            }

            foreach (var triangle in this.Mesh.Triangles)
            {
                var pa = points[triangle.A];
                var pb = points[triangle.B];
                var pc = points[triangle.C];

                var pn = (pa - pb).GetCrossProduct(pc - pb);
                var n = pn.Normalized;

                // Add all edges to the dictionary. Remove them beforehand if the normals angle no less than
                // creaseNormalCosine.
                ProcessEdge(triangle.A, triangle.B, n);
                ProcessEdge(triangle.B, triangle.C, n);
                ProcessEdge(triangle.C, triangle.A, n);
            }

            // Append all remaining lines.
            this.Mesh.Lines.AddRange(normals.Keys);
        }

        /// <summary>
        /// Elaborately draw lines on top of triangles.
        /// </summary>
        public void AppendWireframe()
        {
            foreach (var triangle in this.Mesh.Triangles)
            {
                this.Mesh.Lines.Add(new LineLookup(triangle.A, triangle.B));
                this.Mesh.Lines.Add(new LineLookup(triangle.B, triangle.C));
                this.Mesh.Lines.Add(new LineLookup(triangle.C, triangle.A));
            }
        }
    }
}
