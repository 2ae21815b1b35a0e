/*
 * Collects the lines of an insertion symbol from a series of reader calls and builds an
 * InsertionSymbol from them. BeginSymbol resets all state, BeginLine opens a pending line that the
 * line setters and AddLineVertex fill, and EndLine stores it, so those calls need an open line.
 * EndSymbol builds a frame whose Z axis is the symbol normal, places its origin at the
 * bounding-box center of all points, and re-expresses each line in that local frame as a Path,
 * returning the paths with the frame matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader
{
    public sealed class InsertionSymbolBuilder
    {
        #region Reading

        /// <summary>
        /// Drops pending and stored lines; without this, lines from an earlier symbol would carry
        /// over into the next EndSymbol.
        /// </summary>
        public void BeginSymbol()
        {
            _normal  = Vector3D.UnitVectorZ;
            _pathStub = null;
            _pathStubs.Clear();
        }

        public void SetSymbolNormal(Vector3D normal)
        {
            _normal = normal;
        }

        public void BeginLine()
        {
            // A new line has a Z normal and width 1 until the setters override them.
            _pathStub = new InsertionSymbolPathStub
            {
                Normal = Vector3D.UnitVectorZ,
                Width  = 1
            };
        }

        public void SetLineWidth(float width)
        {
            // The line setters need a preceding BeginLine; otherwise _pathStub is null and the
            // call throws.
            _pathStub!.Width = width;
        }

        public void SetFrontPattern(int? pattern)
        {
            _pathStub!.FrontPattern = pattern;
        }

        public void SetBackPattern(int? pattern)
        {
            _pathStub!.BackPattern = pattern;
        }

        public void SetLineNormal(Vector3D normal)
        {
            _pathStub!.Normal = normal;
        }

        public void AddLineVertex(Point3D position)
        {
            _pathStub!.Points.Add(position);
        }

        public void EndLine()
        {
            _pathStubs.Add(_pathStub!);
            // Clearing the pending line makes later setters fail rather than edit a line already
            // stored.
            _pathStub         = null;
        }

        // *****

        public InsertionSymbol EndSymbol()
        {
            // vector to Z
            var normal = _normal.Normalized;

            // ensure a stable coordinate system
            Vector3D vector1;
            Vector3D vector2;
            // The helper axis is Y unless the normal lies mostly along Y, then X, so the cross
            // product never nears zero length; normal (0,0,1) gives vector1 = (1,0,0) and vector2
            // = (0,1,0), an identity frame.
            if (Math.Abs(normal.Y) < 0.9)
            {
                vector1 = Vector3D.UnitVectorY.GetCrossProduct(normal).Normalized;
                vector2 = normal.GetCrossProduct(vector1);
            }
            else
            {
                vector2 = normal.GetCrossProduct(Vector3D.UnitVectorX).Normalized;
                vector1 = vector2.GetCrossProduct(normal);
            }

            // initialize matrix
            var matrix = new Matrix3D(vector1.X, vector2.X, normal.X,
                                      vector1.Y, vector2.Y, normal.Y,
                                      vector1.Z, vector2.Z, normal.Z);

            // initialize normalizing transformation
            var pivot = matrix.Transposed;

            // calculate size
            var center = GetCenter(_pathStubs.SelectMany(pathStub => pathStub.Points));

            // initialize transformation matrix

            var centerVector = center.AsPositionVector();
            // matrix maps symbol-local coordinates to world: its columns are the local X, Y and Z
            // axes, and its origin is the bounding-box center.
            matrix.Translation = centerVector;

            // pivot is the inverse: the transpose undoes the orthonormal rotation, and the rotated
            // negated center moves the center to the local origin.
            pivot.Translation = pivot * centerVector.Negated;

            var paths = new List<InsertionSymbolPath>();
            foreach (var pathStub in _pathStubs)
            {
                // Transform all points..
                var start = pivot * pathStub.Points[0];
                // Each line needs at least two points; the first segment fixes the frame whose Z
                // axis later segments reuse.
                var end   = pivot * pathStub.Points[1];

                // .. and extract some vector to construct coordinate systems
                var vector     = end - start;
                var coordinate = PivotNormal.FromZx(pivot * pathStub.Normal, vector);

                var path = new Path(new CoordinateSystem(start, coordinate), Array.Empty<Segment>());
                path.Line(vector, coordinate);

                // Each further vertex adds one straight segment from the previous end point.
                for (var p = 2; p < pathStub.Points.Count; ++p)
                {
                    var segmentStart = end;
                    end = pivot * pathStub.Points[p];

                    vector = end - segmentStart;

                    path.Line(vector, PivotNormal.FromZx(coordinate.Z, vector));
                }

                // Without a stored pattern, the front is Solid and the back is Dot; stored ints
                // are cast directly to LogiKalLinePattern.
                var frontPattern = LogiKalLinePattern.Solid;
                if (pathStub.FrontPattern.HasValue)
                {
                    frontPattern = (LogiKalLinePattern)pathStub.FrontPattern.Value;
                }
                var backPattern = LogiKalLinePattern.Dot;
                if (pathStub.BackPattern.HasValue)
                {
                    backPattern = (LogiKalLinePattern)pathStub.BackPattern.Value;
                }

                var insertionSymbolPathStyle = new InsertionSymbolPathStyle(pathStub.Width, frontPattern, backPattern);

                paths.Add(new InsertionSymbolPath(path, insertionSymbolPathStyle));
            }

            return new InsertionSymbol
            {
                Paths  = paths,
                Matrix = matrix
            };
        }

        /// <summary>
        /// Returns the middle of the axis-aligned bounding box, so points (0,0,0) and (4,2,0) give
        /// (2,1,0); with no points the infinities do not cancel and each coordinate is NaN.
        /// </summary>
        private static Point3D GetCenter(IEnumerable<Point3D> points)
        {
            var min = new Point3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            var max = new Point3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);

            foreach (var point in points)
            {
                min = new Point3D(Math.Min(min.X, point.X), Math.Min(min.Y, point.Y), Math.Min(min.Z, point.Z));
                max = new Point3D(Math.Max(max.X, point.X), Math.Max(max.Y, point.Y), Math.Max(max.Z, point.Z));
            }

            return min + 0.5 * (max - min);
        }

        // *****

        private Vector3D _normal;

        #endregion

        #region Auxiliaries

        /// <summary>
        /// Holds one line's values in world coordinates until EndSymbol converts them.
        /// </summary>
        private sealed class InsertionSymbolPathStub
        {
            public List<Point3D> Points { get; } = new List<Point3D>();

            public Vector3D      Normal       { get; set; }
            public float         Width        { get; set; }
            public int?          FrontPattern { get; set; }
            public int?          BackPattern  { get; set; }
        }

        // *****

        private readonly List<InsertionSymbolPathStub> _pathStubs = new List<InsertionSymbolPathStub>();

        private InsertionSymbolPathStub _pathStub;

        #endregion
    }
}
