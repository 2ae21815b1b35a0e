// Replacement for LibTessDotNet's Tess (not the real library): a small polygon tessellator written for
// Telmelia.BIM.Gdx from its callers (SectionTessellator, FrameworkTesselatorHelper). It does the
// work they need: contours (outer contours and holes, in any plane) are filled by a winding rule
// and cut into triangles by ear clipping, holes joined to their outer contour by bridges.
// Limits against the real library: only ElementType.Polygons with a polygon size of 3; contours
// must not cross each other or themselves (no vertices are created at crossings, so no output
// vertex has null Data); coincident vertices of different contours are not merged.
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>
    /// Collects contours with <see cref="AddContour(ContourVertex[], ContourOrientation)"/> and
    /// tessellates them with <see cref="Tessellate"/>. The result is <see cref="Vertices"/> (the
    /// input vertices with their Data) and <see cref="Elements"/> (three vertex indices per
    /// triangle, counter-clockwise about the polygon's normal). Tessellating consumes the
    /// contours, so the instance can be used again for the next polygon.
    /// </summary>
    internal sealed class Tess
    {
        /// <summary>
        /// Positions closer than this (per component) count as the same point.
        /// </summary>
        private const double CoincidenceEpsilon = 1e-9;

        private readonly List<ContourVertex[]> _contours = new List<ContourVertex[]>();

        public Tess()
        {
            Vertices = new ContourVertex[0];
            Elements = new int[0];
        }

        /// <summary>
        /// The vertices of the last result; Elements index into this array.
        /// </summary>
        public ContourVertex[] Vertices { get; private set; }

        /// <summary>
        /// Three consecutive indices into <see cref="Vertices"/> per triangle.
        /// </summary>
        public int[] Elements { get; private set; }

        /// <summary>
        /// The number of triangles in <see cref="Elements"/>.
        /// </summary>
        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            AddContour(vertices, ContourOrientation.Original);
        }

        /// <summary>
        /// Adds a closed contour (the last vertex connects back to the first). With an orientation
        /// other than Original, the contour is reversed when its turn in the XY plane differs.
        /// </summary>
        public void AddContour(ContourVertex[] vertices, ContourOrientation forceOrientation)
        {
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));

            var copy = (ContourVertex[])vertices.Clone();
            if (forceOrientation != ContourOrientation.Original)
            {
                double area = 0;
                for (int i = 0; i < copy.Length; i++)
                {
                    Vec3 a = copy[i].Position;
                    Vec3 b = copy[(i + 1) % copy.Length].Position;
                    area += (double)a.X * b.Y - (double)b.X * a.Y;
                }

                bool isCounterClockwise = area > 0;
                if (isCounterClockwise != (forceOrientation == ContourOrientation.CounterClockwise))
                    Array.Reverse(copy);
            }

            _contours.Add(copy);
        }

        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            if (elementType != ElementType.Polygons)
                throw new NotSupportedException($"Element type {elementType} is not supported by this replacement.");
            if (polySize != 3)
                throw new NotSupportedException("Only triangles (polygon size 3) are supported by this replacement.");

            try
            {
                Run(windingRule);
            }
            finally
            {
                _contours.Clear();
            }
        }

        #region contours

        private sealed class Contour
        {
            /// <summary>
            /// Indices into the output vertices.
            /// </summary>
            public List<int> Indices = new List<int>();
            public double Area;
            public Contour Parent;
            public int Winding;
            public readonly List<Contour> Children = new List<Contour>();
        }

        private List<ContourVertex> _vertices;
        private double[] _u;
        private double[] _v;
        private List<int> _elements;

        private void Run(WindingRule windingRule)
        {
            _vertices = new List<ContourVertex>();
            _elements = new List<int>();
            var contours = new List<Contour>();

            foreach (ContourVertex[] input in _contours)
            {
                var contour = new Contour();
                foreach (ContourVertex vertex in input)
                {
                    // Repeated points (also a closing copy of the first point) are left out.
                    if (contour.Indices.Count > 0 && Coincide(_vertices[contour.Indices[contour.Indices.Count - 1]].Position, vertex.Position))
                        continue;
                    contour.Indices.Add(_vertices.Count);
                    _vertices.Add(vertex);
                }

                while (contour.Indices.Count > 1 &&
                       Coincide(_vertices[contour.Indices[0]].Position, _vertices[contour.Indices[contour.Indices.Count - 1]].Position))
                    contour.Indices.RemoveAt(contour.Indices.Count - 1);

                if (contour.Indices.Count >= 3)
                    contours.Add(contour);
            }

            Vertices = _vertices.ToArray();
            Project(contours);

            contours.RemoveAll(c => Math.Abs(c.Area = SignedArea(c.Indices)) <= CoincidenceEpsilon * CoincidenceEpsilon);

            // Each contour's parent is the smallest contour around it.
            foreach (Contour contour in contours)
            {
                foreach (Contour other in contours)
                {
                    if (other == contour || Math.Abs(other.Area) <= Math.Abs(contour.Area))
                        continue;
                    if (!Contains(other, contour))
                        continue;
                    if (contour.Parent == null || Math.Abs(other.Area) < Math.Abs(contour.Parent.Area))
                        contour.Parent = other;
                }
            }

            foreach (Contour contour in contours)
                contour.Parent?.Children.Add(contour);

            // The winding number of the area just inside a contour (and outside its children):
            // each contour around it counts +1 when it turns counter-clockwise, -1 otherwise.
            foreach (Contour contour in contours)
            {
                int winding = 0;
                for (Contour c = contour; c != null; c = c.Parent)
                    winding += c.Area > 0 ? 1 : -1;
                contour.Winding = winding;
            }

            foreach (Contour contour in contours)
            {
                if (IsFilled(windingRule, contour.Winding))
                    Triangulate(contour);
            }

            Elements = _elements.ToArray();
            ElementCount = Elements.Length / 3;
        }

        private static bool Coincide(Vec3 a, Vec3 b) =>
            Math.Abs(a.X - b.X) <= CoincidenceEpsilon && Math.Abs(a.Y - b.Y) <= CoincidenceEpsilon &&
            Math.Abs(a.Z - b.Z) <= CoincidenceEpsilon;

        private static bool IsFilled(WindingRule rule, int winding)
        {
            switch (rule)
            {
                case WindingRule.EvenOdd:
                    return (winding & 1) == 1;
                case WindingRule.NonZero:
                    return winding != 0;
                case WindingRule.Positive:
                    return winding > 0;
                case WindingRule.Negative:
                    return winding < 0;
                case WindingRule.AbsGeqTwo:
                    return Math.Abs(winding) >= 2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(rule), rule, null);
            }
        }

        /// <summary>
        /// Projects all vertices onto the plane across the largest component of the polygon's
        /// normal (Newell's method), keeping the turn so that the normal points towards the viewer:
        /// then the contours as a whole turn counter-clockwise.
        /// </summary>
        private void Project(List<Contour> contours)
        {
            double nx = 0, ny = 0, nz = 0;
            foreach (Contour contour in contours)
            {
                for (int i = 0; i < contour.Indices.Count; i++)
                {
                    Vec3 a = _vertices[contour.Indices[i]].Position;
                    Vec3 b = _vertices[contour.Indices[(i + 1) % contour.Indices.Count]].Position;
                    nx += ((double)a.Y - b.Y) * ((double)a.Z + b.Z);
                    ny += ((double)a.Z - b.Z) * ((double)a.X + b.X);
                    nz += ((double)a.X - b.X) * ((double)a.Y + b.Y);
                }
            }

            _u = new double[_vertices.Count];
            _v = new double[_vertices.Count];
            double ax = Math.Abs(nx), ay = Math.Abs(ny), az = Math.Abs(nz);
            for (int i = 0; i < _vertices.Count; i++)
            {
                Vec3 p = _vertices[i].Position;
                double u, v;
                if (az >= ax && az >= ay)
                {
                    u = p.X;
                    v = p.Y;
                    if (nz < 0)
                        (u, v) = (v, u);
                }
                else if (ax >= ay)
                {
                    u = p.Y;
                    v = p.Z;
                    if (nx < 0)
                        (u, v) = (v, u);
                }
                else
                {
                    u = p.Z;
                    v = p.X;
                    if (ny < 0)
                        (u, v) = (v, u);
                }

                _u[i] = u;
                _v[i] = v;
            }
        }

        private double SignedArea(List<int> ring)
        {
            double area = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                int a = ring[i];
                int b = ring[(i + 1) % ring.Count];
                area += _u[a] * _v[b] - _u[b] * _v[a];
            }

            return area / 2;
        }

        /// <summary>
        /// True when the inner contour lies inside the outer one, judged by its first vertex that
        /// is not on the outer contour.
        /// </summary>
        private bool Contains(Contour outer, Contour inner)
        {
            foreach (int index in inner.Indices)
            {
                int side = PointInRing(outer.Indices, _u[index], _v[index]);
                if (side != 0)
                    return side > 0;
            }

            return false;
        }

        /// <summary>
        /// 1 inside, -1 outside, 0 on the boundary.
        /// </summary>
        private int PointInRing(List<int> ring, double u, double v)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                double ui = _u[ring[i]], vi = _v[ring[i]], uj = _u[ring[j]], vj = _v[ring[j]];
                double cross = (uj - ui) * (v - vi) - (vj - vi) * (u - ui);
                if (Math.Abs(cross) <= CoincidenceEpsilon &&
                    u >= Math.Min(ui, uj) - CoincidenceEpsilon && u <= Math.Max(ui, uj) + CoincidenceEpsilon &&
                    v >= Math.Min(vi, vj) - CoincidenceEpsilon && v <= Math.Max(vi, vj) + CoincidenceEpsilon)
                    return 0;
                if ((vi > v) != (vj > v) && u < (uj - ui) * (v - vi) / (vj - vi) + ui)
                    inside = !inside;
            }

            return inside ? 1 : -1;
        }

        #endregion

        #region ear clipping

        private double Cross(int a, int b, int c) =>
            (_u[b] - _u[a]) * (_v[c] - _v[b]) - (_v[b] - _v[a]) * (_u[c] - _u[b]);

        private bool SamePoint(int a, int b) => a == b || (_u[a] == _u[b] && _v[a] == _v[b]);

        /// <summary>
        /// Cuts the area inside the contour and outside its children into triangles.
        /// </summary>
        private void Triangulate(Contour contour)
        {
            var ring = new List<int>(contour.Indices);
            if (contour.Area < 0)
                ring.Reverse();

            var holes = new List<List<int>>();
            foreach (Contour child in contour.Children)
            {
                var hole = new List<int>(child.Indices);
                if (child.Area > 0)
                    hole.Reverse();
                holes.Add(hole);
            }

            // Holes farthest to the right first, so each bridge runs to the right towards the
            // outer contour or a hole already joined.
            holes.Sort((a, b) => MaxU(b).CompareTo(MaxU(a)));
            foreach (List<int> hole in holes)
                JoinHole(ring, hole);

            ClipEars(ring);
        }

        private double MaxU(List<int> ring)
        {
            double max = double.MinValue;
            foreach (int index in ring)
                max = Math.Max(max, _u[index]);
            return max;
        }

        /// <summary>
        /// Joins a clockwise hole into the counter-clockwise ring by a bridge from the hole's
        /// rightmost vertex to a ring vertex it can see (the bridge is walked there and back).
        /// </summary>
        private void JoinHole(List<int> ring, List<int> hole)
        {
            int holeStart = 0;
            for (int i = 1; i < hole.Count; i++)
            {
                if (_u[hole[i]] > _u[hole[holeStart]] ||
                    (_u[hole[i]] == _u[hole[holeStart]] && _v[hole[i]] < _v[hole[holeStart]]))
                    holeStart = i;
            }

            int m = hole[holeStart];
            double mu = _u[m], mv = _v[m];

            // Casts a ray from m to the right and finds the nearest ring edge it hits.
            int hitEdge = -1;
            double hitU = double.MaxValue;
            for (int i = 0; i < ring.Count; i++)
            {
                int a = ring[i];
                int b = ring[(i + 1) % ring.Count];
                double au = _u[a], av = _v[a], bu = _u[b], bv = _v[b];
                if ((av > mv && bv > mv) || (av < mv && bv < mv))
                    continue;

                double u = av == bv ? Math.Min(au, bu) : au + (mv - av) * (bu - au) / (bv - av);
                if (u < mu || u >= hitU)
                    continue;

                hitU = u;
                hitEdge = i;
            }

            int bridge;
            if (hitEdge < 0)
            {
                // The hole is not enclosed by the ring (bad input): join it at the nearest vertex.
                bridge = 0;
                double best = double.MaxValue;
                for (int i = 0; i < ring.Count; i++)
                {
                    double d = Square(_u[ring[i]] - mu) + Square(_v[ring[i]] - mv);
                    if (d < best)
                    {
                        best = d;
                        bridge = i;
                    }
                }
            }
            else
            {
                int ea = hitEdge;
                int eb = (hitEdge + 1) % ring.Count;
                bridge = _u[ring[ea]] >= _u[ring[eb]] ? ea : eb;
                if (_v[ring[ea]] == mv && _u[ring[ea]] == hitU)
                    bridge = ea;
                else if (_v[ring[eb]] == mv && _u[ring[eb]] == hitU)
                    bridge = eb;
                else
                {
                    // A reflex ring vertex inside the triangle (m, hit point, candidate) would
                    // block the view; the one closest in angle to the ray is visible instead.
                    int p = ring[bridge];
                    double bestTan = double.MaxValue;
                    double bestDistance = double.MaxValue;
                    int chosen = bridge;
                    for (int i = 0; i < ring.Count; i++)
                    {
                        int r = ring[i];
                        if (SamePoint(r, p))
                            continue;
                        if (!InTriangle(mu, mv, hitU, mv, _u[p], _v[p], _u[r], _v[r]))
                            continue;
                        double du = _u[r] - mu;
                        if (du <= 0)
                            continue;
                        double tan = Math.Abs(_v[r] - mv) / du;
                        double distance = Square(du) + Square(_v[r] - mv);
                        if (tan < bestTan || (tan == bestTan && distance < bestDistance))
                        {
                            bestTan = tan;
                            bestDistance = distance;
                            chosen = i;
                        }
                    }

                    bridge = chosen;
                }
            }

            // A vertex may stand several times in the ring (earlier bridges); the copy whose
            // corner opens towards m is the one to join at.
            int target = ring[bridge];
            for (int i = 0; i < ring.Count; i++)
            {
                if (!SamePoint(ring[i], target))
                    continue;
                if (LocallyInside(ring, i, m))
                {
                    bridge = i;
                    break;
                }
            }

            var joined = new List<int>(ring.Count + hole.Count + 2);
            for (int i = 0; i <= bridge; i++)
                joined.Add(ring[i]);
            for (int i = 0; i < hole.Count; i++)
                joined.Add(hole[(holeStart + i) % hole.Count]);
            joined.Add(m);
            joined.Add(ring[bridge]);
            for (int i = bridge + 1; i < ring.Count; i++)
                joined.Add(ring[i]);

            ring.Clear();
            ring.AddRange(joined);
        }

        private bool LocallyInside(List<int> ring, int i, int point)
        {
            int prev = ring[(i + ring.Count - 1) % ring.Count];
            int a = ring[i];
            int next = ring[(i + 1) % ring.Count];
            double du = _u[point] - _u[a], dv = _v[point] - _v[a];
            double leftOfIncoming = (_u[a] - _u[prev]) * dv - (_v[a] - _v[prev]) * du;
            double leftOfOutgoing = (_u[next] - _u[a]) * dv - (_v[next] - _v[a]) * du;
            return Cross(prev, a, next) >= 0
                ? leftOfIncoming >= 0 && leftOfOutgoing >= 0
                : leftOfIncoming >= 0 || leftOfOutgoing >= 0;
        }

        private static double Square(double value) => value * value;

        private static bool InTriangle(double au, double av, double bu, double bv, double cu, double cv, double pu, double pv)
        {
            double d1 = (bu - au) * (pv - av) - (bv - av) * (pu - au);
            double d2 = (cu - bu) * (pv - bv) - (cv - bv) * (pu - bu);
            double d3 = (au - cu) * (pv - cv) - (av - cv) * (pu - cu);
            bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNegative && hasPositive);
        }

        private bool IsEar(List<int> ring, int prevIndex, int index, int nextIndex)
        {
            int a = ring[prevIndex], b = ring[index], c = ring[nextIndex];
            if (Cross(a, b, c) <= 0)
                return false;

            for (int i = 0; i < ring.Count; i++)
            {
                if (i == prevIndex || i == index || i == nextIndex)
                    continue;
                int p = ring[i];
                if (SamePoint(p, a) || SamePoint(p, b) || SamePoint(p, c))
                    continue;
                if (InTriangle(_u[a], _v[a], _u[b], _v[b], _u[c], _v[c], _u[p], _v[p]))
                    return false;
            }

            return true;
        }

        private void ClipEars(List<int> ring)
        {
            int index = 0;
            int failures = 0;
            while (ring.Count >= 3)
            {
                index %= ring.Count;
                int prevIndex = (index + ring.Count - 1) % ring.Count;
                int nextIndex = (index + 1) % ring.Count;

                if (IsEar(ring, prevIndex, index, nextIndex))
                {
                    Emit(ring[prevIndex], ring[index], ring[nextIndex]);
                    ring.RemoveAt(index);
                    failures = 0;
                    continue;
                }

                index++;
                if (++failures < ring.Count)
                    continue;

                // A whole round without an ear: drop a vertex without area first, else cut the
                // first convex corner anyway, so that the loop always ends.
                failures = 0;
                int stuck = FindCorner(ring, cross => Math.Abs(cross) <= CoincidenceEpsilon * CoincidenceEpsilon);
                if (stuck >= 0)
                {
                    ring.RemoveAt(stuck);
                    continue;
                }

                stuck = FindCorner(ring, cross => cross > 0);
                if (stuck < 0)
                    stuck = 0;
                int p = (stuck + ring.Count - 1) % ring.Count;
                int n = (stuck + 1) % ring.Count;
                if (Cross(ring[p], ring[stuck], ring[n]) > 0)
                    Emit(ring[p], ring[stuck], ring[n]);
                ring.RemoveAt(stuck);
            }
        }

        private int FindCorner(List<int> ring, Func<double, bool> accept)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                double cross = Cross(ring[(i + ring.Count - 1) % ring.Count], ring[i], ring[(i + 1) % ring.Count]);
                if (accept(cross))
                    return i;
            }

            return -1;
        }

        private void Emit(int a, int b, int c)
        {
            _elements.Add(a);
            _elements.Add(b);
            _elements.Add(c);
        }

        #endregion
    }
}
