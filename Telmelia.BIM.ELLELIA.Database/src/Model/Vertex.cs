using System;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Defines an vertex. An aggregation of vertices build a <see cref="SectionSide"/>.
/// </summary>
public sealed class Vertex : IDatabaseItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vertex"/> class.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="dw">The dw.</param>
    public Vertex(float x, float y, float dw)
        : this(-1, x, y, dw)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Vertex"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="dw">The dw.</param>
    public Vertex(int id, float x, float y, float dw)
    {
        // The -1 id from the short constructor marks a vertex that did not come from a database
        // row.
        Id = id;
        X = x;
        Y = y;
        Dw = dw;
        // A nonzero Dw marks this vertex as the end of an arc. Values within 1e-05 of zero count
        // as a straight segment.
        IsArc = !Dw.AlmostEqual(0, 0.00001f);
    }

    /// <inheritdoc />
    public int Id { get; }

    /// <summary>
    /// Gets the x.
    /// </summary>
    public float X { get; }

    /// <summary>
    /// Gets the y.
    /// </summary>
    public float Y { get; }

    /// <summary>
    /// Gets the DW.
    /// </summary>
    public float Dw { get; }

    /// <summary>
    /// Gets an indication of whether the current instance is considered an arc.
    /// </summary>
    public bool IsArc { get; }

    /// <summary>
    /// Gets the endpoint based on the given <paramref name="startpoint"/>.
    /// </summary>
    /// <param name="startpoint">The startpoint.</param>
    /// <returns>Endpoint.</returns>
    public VertexEndpoint Endpoint(Vertex startpoint)
    {
        if (startpoint is null)
        {
            throw new ArgumentNullException(nameof(startpoint));
        }

        // A straight segment ends at this vertex itself, with both angles zero.
        if (!IsArc)
        {
            return new VertexEndpoint(this, 0d, 0d);
        }

        // These are the offsets from this vertex, used as the arc centre, to the start point.
        var dx = startpoint.X - X;
        var dy = startpoint.Y - Y;

        // Startpoint and endpoint shares the same local point.
        if (dx.AlmostEqual(0, 0.00001f) && dy.AlmostEqual(0, 0.00001f))
        {
            // When the start coincides with the centre, the radius is zero, so the start point is
            // returned unchanged with zero angles.
            return new VertexEndpoint(startpoint, 0d, 0d);
        }

        // The radius is the distance from the centre to the start point.
        var distance = System.Math.Sqrt((dx * dx) + (dy * dy));
        // The angle is negated, and Y is subtracted below, because the y axis points down here. Dw
        // is in radians.
        var angleStart = -System.Math.Atan2(dy, dx);
        var xPoint = X + (distance * System.Math.Cos(angleStart + Dw));
        // For example, a centre at (0,0), a start at (10,0) and Dw = π/2 give the end point
        // (0,-10), a start angle of 0° and a sweep of 90°.
        var yPoint = Y - (distance * System.Math.Sin(angleStart + Dw));

        // The computed end point carries Dw 0, so it is never treated as an arc itself.
        var vertex = new Vertex((float)xPoint, (float)yPoint, 0f);
        // The angles are computed in radians, but VertexEndpoint stores them in degrees.
        const double conversion = 180d / System.Math.PI;
        var startAngle = conversion * angleStart;
        var sweepAngle = conversion * Dw;

        return new VertexEndpoint(vertex, startAngle, sweepAngle);
    }

    /// <summary>
    /// Defines whether the given <paramref name="vertex"/> is almost equal to the current one.
    /// </summary>
    /// <param name="vertex">The vertex.</param>
    /// <param name="customEpsilon">If custom epsilon should be used this needs to be defined.</param>
    /// <returns>The result.</returns>
    public bool AlmostEqual(Vertex vertex, float customEpsilon = 0.00001f)
    {
        // Dw is compared as well, so a straight vertex and an arc vertex at the same position are
        // not equal.
        return X.AlmostEqual(vertex.X, customEpsilon) &&
               Y.AlmostEqual(vertex.Y, customEpsilon) &&
               Dw.AlmostEqual(vertex.Dw, customEpsilon);
    }
}

/// <summary>
/// Defines the endpoint of a <see cref="Vertex"/>.
/// </summary>
public sealed class VertexEndpoint
{
    /// <summary>
    /// Gets the vertex.
    /// </summary>
    public Vertex Vertex { get; }

    /// <summary>
    /// Gets the start angle in degree(°). For straight lines this is always <c>0</c>.
    /// </summary>
    public double StartAngle { get; }

    /// <summary>
    /// Gets the sweep angle (in degree (°)). For straight lines this is always <c>0</c>.
    /// </summary>
    public double SweepAngle { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="VertexEndpoint"/> class.
    /// </summary>
    /// <param name="vertex">The vertex.</param>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <exception cref="System.ArgumentNullException">vertex.</exception>
    public VertexEndpoint(Vertex vertex, double startAngle, double sweepAngle)
    {
        Vertex = vertex ?? throw new ArgumentNullException(nameof(vertex));
        StartAngle = startAngle;
        SweepAngle = sweepAngle;
    }
}
