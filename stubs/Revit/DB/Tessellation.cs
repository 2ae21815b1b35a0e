// Stand-in for the Autodesk Revit API (not the real library): geometry objects (solids, faces, meshes) and the
// tessellated shape builder that makes them from faces. Nothing is drawn: a solid keeps its faces (their corner
// points and materials) and a mesh its triangles, so that a host can read back what was built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
    }

    /// <summary>The geometry of an element (<see cref="Element.get_Geometry"/>).</summary>
    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly IReadOnlyList<GeometryObject> _objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects)
        {
            _objects = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>What geometry to read from an element; the stand-in has one level of detail and takes none.</summary>
    public class Options
    {
    }

    public class BoundingBoxXYZ
    {
        internal BoundingBoxXYZ(XYZ min, XYZ max)
        {
            Min = min;
            Max = max;
        }

        public XYZ Min { get; }

        public XYZ Max { get; }
    }

    /// <summary>A planar face of a solid: its outer loop of corner points and its material.</summary>
    public class Face : GeometryObject
    {
        internal Face(IReadOnlyList<XYZ> loop, ElementId materialElementId)
        {
            Loop = loop;
            MaterialElementId = materialElementId;
        }

        internal IReadOnlyList<XYZ> Loop { get; }

        public ElementId MaterialElementId { get; }
    }

    public class FaceArray : IEnumerable<Face>
    {
        private readonly IReadOnlyList<Face> _faces;

        internal FaceArray(IEnumerable<Face> faces)
        {
            _faces = faces.ToList();
        }

        public int Size => _faces.Count;

        public IEnumerator<Face> GetEnumerator() => _faces.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A closed body bounded by its faces.</summary>
    public class Solid : GeometryObject
    {
        internal Solid(IEnumerable<Face> faces)
        {
            Faces = new FaceArray(faces);
        }

        public FaceArray Faces { get; }

        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = Faces.SelectMany(face => face.Loop).ToList();
            return new BoundingBoxXYZ(new XYZ(points.Min(point => point.X), points.Min(point => point.Y), points.Min(point => point.Z)),
                new XYZ(points.Max(point => point.X), points.Max(point => point.Y), points.Max(point => point.Z)));
        }
    }

    /// <summary>Triangles of one material, closed or not.</summary>
    public class Mesh : GeometryObject
    {
        internal Mesh(int numTriangles, ElementId materialElementId)
        {
            NumTriangles = numTriangles;
            MaterialElementId = materialElementId;
        }

        public int NumTriangles { get; }

        public ElementId MaterialElementId { get; }
    }

    public class TessellatedFace
    {
        public TessellatedFace(IList<XYZ> outerLoopVertices, ElementId materialId)
        {
            if (outerLoopVertices is null || outerLoopVertices.Count < 3)
                throw new Exceptions.ArgumentException("A face needs at least three corners.");

            Loop = outerLoopVertices.ToList();
            MaterialId = materialId ?? ElementId.InvalidElementId;
        }

        internal IReadOnlyList<XYZ> Loop { get; }

        internal ElementId MaterialId { get; }
    }

    public enum TessellatedShapeBuilderTarget
    {
        Solid = 0,
        Mesh = 2,
    }

    public enum TessellatedShapeBuilderFallback
    {
        Abort,
        Salvage,
    }

    /// <summary>
    /// Builds geometry from sets of connected faces: a set whose every edge is shared by exactly two of its faces
    /// becomes a <see cref="Solid"/> when the target is a solid; otherwise (target mesh, or the fallback salvage)
    /// it becomes one <see cref="Mesh"/> per material. With the fallback abort a set that cannot become a solid
    /// leaves the whole build with nothing.
    /// </summary>
    public class TessellatedShapeBuilder
    {
        private readonly List<List<TessellatedFace>> _faceSets = new List<List<TessellatedFace>>();
        private List<TessellatedFace> _openSet;
        private TessellatedShapeBuilderResult _result;

        public TessellatedShapeBuilderTarget Target { private get; set; } = TessellatedShapeBuilderTarget.Solid;

        public TessellatedShapeBuilderFallback Fallback { private get; set; } = TessellatedShapeBuilderFallback.Abort;

        public void OpenConnectedFaceSet(bool isSolid)
        {
            if (_openSet != null)
                throw new Exceptions.InvalidOperationException("A face set is open already.");

            _openSet = new List<TessellatedFace>();
        }

        public void AddFace(TessellatedFace face)
        {
            (_openSet ?? throw new Exceptions.InvalidOperationException("No face set is open.")).Add(face ?? throw new ArgumentNullException(nameof(face)));
        }

        public void CloseConnectedFaceSet()
        {
            _faceSets.Add(_openSet ?? throw new Exceptions.InvalidOperationException("No face set is open."));
            _openSet = null;
        }

        public void Build()
        {
            if (_openSet != null)
                throw new Exceptions.InvalidOperationException("A face set is still open.");

            var objects = new List<GeometryObject>();
            foreach (var faceSet in _faceSets.Where(set => set.Count > 0))
            {
                if (Target == TessellatedShapeBuilderTarget.Solid && IsClosed(faceSet))
                {
                    objects.Add(new Solid(faceSet.Select(face => new Face(face.Loop, face.MaterialId))));
                }
                else if (Target == TessellatedShapeBuilderTarget.Solid && Fallback == TessellatedShapeBuilderFallback.Abort)
                {
                    _result = new TessellatedShapeBuilderResult(new List<GeometryObject>());
                    return;
                }
                else
                {
                    objects.AddRange(faceSet.GroupBy(face => face.MaterialId)
                        .Select(faces => new Mesh(faces.Sum(face => face.Loop.Count - 2), faces.Key)));
                }
            }

            _result = new TessellatedShapeBuilderResult(objects);
        }

        public TessellatedShapeBuilderResult GetBuildResult() =>
            _result ?? throw new Exceptions.InvalidOperationException("The shape was not built.");

        /// <summary>Every edge (between corners at the same place) is shared by exactly two faces.</summary>
        private static bool IsClosed(IEnumerable<TessellatedFace> faces)
        {
            string Key(XYZ point) => $"{Math.Round(point.X, 6)};{Math.Round(point.Y, 6)};{Math.Round(point.Z, 6)}";

            var edges = new Dictionary<(string, string), int>();
            foreach (var loop in faces.Select(face => face.Loop.Select(Key).ToList()))
            {
                for (var index = 0; index < loop.Count; index++)
                {
                    var (a, b) = (loop[index], loop[(index + 1) % loop.Count]);
                    var edge = string.CompareOrdinal(a, b) < 0 ? (a, b) : (b, a);
                    edges[edge] = edges.TryGetValue(edge, out var count) ? count + 1 : 1;
                }
            }

            return edges.Values.All(count => count == 2);
        }
    }

    public class TessellatedShapeBuilderResult
    {
        private readonly IList<GeometryObject> _objects;

        internal TessellatedShapeBuilderResult(IList<GeometryObject> objects)
        {
            _objects = objects;
        }

        public IList<GeometryObject> GetGeometricalObjects() => _objects.ToList();
    }
}
