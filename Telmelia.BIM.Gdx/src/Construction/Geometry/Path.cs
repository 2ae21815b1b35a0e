/*
 * Keeps a connected chain of segments that starts at the origin of its coordinate system, each
 * segment's end being found from the previous end point. The builder methods (Append, Line, Arc)
 * and the Remove and Transform methods each change the segment list or system, then call Set on
 * the cached point list and raise Changed, in that order, so handlers see the updated path. Points
 * are built lazily by RecalculatePoints through the Dirty wrapper. Equality compares the system
 * first and then the segments in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.Gdx.Construction.Geometry
{
    public sealed class Path : ITransformable, ICloneable, IEquatable<Path>, IEpsilonEquatable<Path>
    {
        private Dirty<IReadOnlyList<Point3D>> _points;

        /// <summary>
        /// Shared by both constructors; it must run after System and the segments are set, since
        /// RecalculatePoints reads both.
        /// </summary>
        private void Init()
        {
            _points = new Dirty<IReadOnlyList<Point3D>>(null, RecalculatePoints, true);
        }

        /// <summary>
        /// Gives one more point than there are segments: System.Zero first, then each segment's end
        /// point, taken relative to the point before it, so an empty path yields just the origin.
        /// </summary>
        private List<Point3D> RecalculatePoints()
        {
            List<Point3D> points = new List<Point3D>{ System.Zero };

            foreach (Segment segment in _segments)
            {
                points.Add(segment.GetEndPoint(points.Last()));
            }

            return points;
        }

        public CoordinateSystem System { get; }

        public IReadOnlyList<Point3D> Points => _points.Checked;

        private readonly List<Segment> _segments = new List<Segment>();

        public IReadOnlyList<Segment> Segments => _segments;

        public event Action<Path> Changed;

        /// <summary>
        /// The segments array is checked before the system; its segment objects are added by
        /// reference, so later changes to them show in this path.
        /// </summary>
        public Path(CoordinateSystem system, params Segment[] segments)
        {
            if(segments == null)
                throw new ArgumentNullException(nameof(segments));

            System = system ?? throw new ArgumentNullException(nameof(system));
            _segments.AddRange(segments);

            Init();
        }

        /// <summary>
        /// Makes a deep copy: the system and every segment are cloned, and Changed handlers are not
        /// carried over to the copy.
        /// </summary>
        public Path(Path other)
        {
            if(other == null)
                throw new ArgumentNullException(nameof(other));
            
            this.System = other.System.Clone() as CoordinateSystem; 

            foreach (Segment segment in other.Segments)
                _segments.Add(segment.Clone() as Segment);

            Init();
        }

        public object Clone()
        {
            return new Path(this);
        }

        /// <summary>
        /// The system and every segment get the same matrix, so the chain keeps its shape relative
        /// to the transformed system.
        /// </summary>
        public void Transform(Matrix3D matrix)
        {
            System.Transform(matrix);

            foreach (Segment segment in _segments)
                segment.Transform(matrix);
            _points.Set();

            Changed?.Invoke(this);
        }

        /// <summary>
        /// Recomputes the end of the chain by folding over the segments from System.Zero instead of
        /// reading the cached Points.
        /// </summary>
        private Point3D GetLastPoint()
        {
            if (_segments.Count == 0)
                return System.Zero;

            return _segments.Aggregate(System.Zero,
                (current, segment) => segment.GetEndPoint(current));
        }

        /// <summary>
        /// Like Line and Arc, this marks the cached points dirty and raises Changed.
        /// </summary>
        public Path Append(Segment segment)
        {
            if(segment == null)
                throw new ArgumentNullException(nameof(segment));

            _segments.Add(segment);
            _points.Set();

            Changed?.Invoke(this);
            return this;
        }

        #region Line 

        /// <summary>
        /// Turns an absolute target point into a direction from the current chain end.
        /// </summary>
        public Path Line(Point3D next)
        {
            return Line(next - GetLastPoint());
        }

        public Path Line(Vector3D direction)
        {
            return Line(direction, new PivotNormal());
        }

        public Path Line(Vector3D direction, PivotNormal local)
        {
            _segments.Add(new LineSegment(direction){ Local = local });
            _points.Set();

            Changed?.Invoke(this);

            return this;
        }

        #endregion 

        #region Arc 

        /// <summary>
        /// Both points are made relative to the same current chain end, which is computed twice.
        /// </summary>
        public Path Arc(Point3D nextEndPoint, Point3D nextPointOnArc)
        {
            return Arc(nextEndPoint - GetLastPoint(), nextPointOnArc - GetLastPoint());
        }

        public Path Arc(Vector3D toEnd, Vector3D toPointOnArc)
        {
            return Arc(toEnd, toPointOnArc, new PivotNormal());
        }

        public Path Arc(Vector3D toEnd, Vector3D toPointOnArc, PivotNormal local)
        {
            _segments.Add(new ArcSegment(toEnd, toPointOnArc){ Local = local });
            _points.Set();

            Changed?.Invoke(this);

            return this;
        }

        #endregion 

        #region Manipulation 

        /// <summary>
        /// Unlike the other Arc overloads, this segment keeps the default Local frame from Segment.
        /// </summary>
        public Path Arc(Vector3D toCenterPoint, Vector3D rotationAxis, double rotationAngle)
        {
            _segments.Add(new ArcSegment(toCenterPoint, rotationAxis, rotationAngle));
            _points.Set();

            Changed?.Invoke(this);
            return this;
        }

        /// <summary>
        /// RemoveAt throws for an out-of-range index before the cache or event is touched.
        /// </summary>
        public void Remove(int segmentIdx)
        {
            _segments.RemoveAt(segmentIdx);
            _points.Set();
            Changed?.Invoke(this);
        }
        #endregion 

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(System, Segments);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Path);
        }

        public bool Equals(Path other)
        {
            // Exact equality is the epsilon comparison with double.Epsilon as tolerance.
            return AlmostEqual(other, double.Epsilon);
        }

        public bool AlmostEqual(Path other, double epsilon)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (!System.AlmostEqual(other.System, epsilon))
                return false;

            if (Segments.Count != other.Segments.Count)
                return false;

            // Segments are compared pairwise by index, so the same segments in another order make
            // the paths unequal.
            for(int i = 0; i < Segments.Count; i++)
                if (!Segments[i].AlmostEqual(other.Segments[i], epsilon))
                    return false;

            return true;
        }
    }
}
