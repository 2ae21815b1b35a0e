using System;
using System.Diagnostics;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Gdx.Construction.Section
{
    /// <summary>
    ///     A vertex point.
    /// </summary>
    [DebuggerDisplay("P: {Point}   |   Dw: {Dw}")]
    public struct Vertex : IEquatable<Vertex>, IEpsilonEquatable<Vertex>, ICloneable
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Vertex"/> struct.
        /// </summary>
        /// <param name="clone">Vertex to clone.</param>
        public Vertex(Vertex clone) : this()
        {
            // Both fields are value copies, so the clone can be changed without touching the
            // source vertex.
            Point = clone.Point;
            Dw = clone.Dw;
        }

        /// <inheritdoc />
        public object Clone() => new Vertex(this);

        /// <summary>
        ///     Defines the start- (<see cref="Section.Vertex.Point"/> equals previous
        ///     <see cref="Section.Vertex.Point"/>) and end-points (<see cref="Section.Vertex.Point"/>) of a line.
        /// </summary>
        public Point3D Point { get; set; }

        ///     <summary>
        ///         The angle of an arc.<br/>
        ///         The length of the arc is the <see cref="Point"/> written as a Vector, multiplied with <see cref="Dw"/>.<br/>
        ///         If the angle is equal to 0, the vertex is a line.<br/>
        ///     </summary>
        public double Dw { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is a line (<see cref="Dw"/> = 0) or not.
        /// </summary>
        public bool IsLine => NumberExtensions.AlmostEqual(Dw, 0, 1e-05);

        /// <summary>
        ///     Gets a value indicating whether this instance is an arc (<see cref="Dw"/> != 0) or not.
        /// </summary>
        public bool IsArc => !IsLine;

        /// <summary>
        ///     Calculates the start and endpoint of an arc based on a vertex representing an arc.
        /// </summary>
        /// <param name="start">Start-point of the arc.</param>
        /// <param name="current">Current vertex (end-point of an arc or line).</param>
        /// <returns>Start- and endpoint of the arc.</returns>
        public static (Point3D start, Point3D end) Endpoint(Vertex start, Vertex current)
        {
            // A line has no arc to split, so both returned points are its own end point.
            if (current.IsLine)
            {
                return (current.Point, current.Point);
            }

            // Rotates by half the arc angle so that the first result lies halfway along the arc
            // and the second, after rotating twice, at its end.
            var rotationMatrix = Matrix3D.RotationMatrix(current.Dw / 2, Vector3D.UnitVectorZ);
            // Current.Point is used as the arc centre, so the direction is the radius vector from
            // the centre to the start.
            var direction = start.Point - current.Point;

            return (current.Point + (direction * rotationMatrix),
                current.Point + direction * rotationMatrix * rotationMatrix);
        }

        /// <inheritdoc/>
        public bool Equals(Vertex other) => AlmostEqual(other, double.Epsilon);

        /// <inheritdoc/>
        public bool AlmostEqual(Vertex other, double epsilon) => Point.AlmostEqual(other.Point, epsilon) &&
                                                                      Dw.AlmostEqual(other.Dw, epsilon);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is Vertex other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode() => HashCodeHelper.Generate(Point, Dw);
    }
}
