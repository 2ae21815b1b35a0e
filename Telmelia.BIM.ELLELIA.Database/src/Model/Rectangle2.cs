using System.Numerics;

using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Represents a 2D rectangle, with precicion references to avoid any casting.
/// </summary>
public readonly struct Rectangle2 {

    /// <summary>
    /// A empty rectangle.
    /// </summary>
    public static Rectangle2 Empty { get; } = new(Vector2.Zero, Vector2.Zero);

    /// <summary>
    /// Initializes a new <see cref="Rectangle2"/> based on the given points. The <see cref="P0"/>
    /// will be the smallest value of <paramref name="p0"/> or <paramref name="p1"/> and <see cref="P1"/>
    /// will be the biggest value of <paramref name="p0"/> or <paramref name="p1"/>.
    /// </summary>
    /// <param name="p0">The first input point.</param>
    /// <param name="p1">The second input point.</param>
    public Rectangle2(Vector2 p0, Vector2 p1) {
        // Normalising per component keeps P0 <= P1 on both axes, so Width and Height are never
        // negative. Example: (4, 1) and (2, 3) give P0 (2, 1) and P1 (4, 3), not either input
        // point.
        P0 = Vector2.Min(p0, p1);
        P1 = Vector2.Max(p0, p1);
    }

    /// <summary>
    /// Gets the miminum point of the rectangle.
    /// </summary>
    public Vector2 P0 { get; }

    /// <summary>
    /// Gets the maximum point of the rectangle.
    /// </summary>
    public Vector2 P1 { get; }

    /// <summary>
    /// Gets the width of the rectangle.
    /// </summary>
    public float Width => P1.X - P0.X;

    /// <summary>
    /// Gets the height of the rectangle.
    /// </summary>
    public float Height => P1.Y - P0.Y;

    /// <summary>
    /// Gets the location of the top left corner.
    /// </summary>
    public Vector2 TopLeft => P0;

    /// <summary>
    /// Gets the location of the top right corner.
    /// </summary>
    public Vector2 TopRight => new(P1.X, P0.Y);

    /// <summary>
    /// Gets the location of the bottom left corner.
    /// </summary>
    public Vector2 BottomLeft => new(P0.X, P1.Y);

    /// <summary>
    /// Gets the location of the bottom right corner.
    /// </summary>
    public Vector2 BottomRight => P1;

    /// <summary>
    /// Merges two rectangles into a bounding box.
    /// </summary>
    /// <param name="rectangle0">The first rectangle.</param>
    /// <param name="rectangle1">The second rectangle.</param>
    /// <returns>A rectangle containing <paramref name="rectangle0"/> and <paramref name="rectangle1"/>.</returns>
    public static Rectangle2 Union(Rectangle2 rectangle0, Rectangle2 rectangle1) {
        // Taking the minimum of the minimum corners and the maximum of the maximum corners is
        // enough because both inputs already hold P0 <= P1.
        Vector2 p0 = Vector2.Min(rectangle0.P0, rectangle1.P0);
        Vector2 p1 = Vector2.Max(rectangle0.P1, rectangle1.P1);
        return new(p0, p1);
    }

    /// <summary>
    /// Checks if this rectangle is the <see cref="Empty"/> rectangle.
    /// </summary>
    public bool IsEmpty =>
        P0.AlmostEqual(Vector2.Zero, 1e-07f) &&
        P1.AlmostEqual(Vector2.Zero, 1e-07f);

    /// <summary>
    /// Checks if this rectangle is containing the given point.
    /// </summary>
    /// <param name="point">Input point.</param>
    /// <returns><see langword="true"/> if this rectangle contains the given point, otherwise <see langword="false"/>.</returns>
    public bool Contains(Vector2 point) {
        // Edges are inclusive, so a point exactly on the border counts as contained; a zero-size
        // rectangle contains its single point.
        return
            point.X >= P0.X && point.X <= P1.X &&
            point.Y >= P0.Y && point.Y <= P1.Y;
    }

    /// <summary>
    /// Checks if this rectangle is intersection with another rectangle.
    /// </summary>
    /// <param name="other">Other rectangle to compare with.</param>
    /// <returns><see langword="true"/> if there is any overlap, otherwise <see langword="false"/>.</returns>
    public bool IntersectsWith(Rectangle2 other) {
        // Each test rules out one side on which the other rectangle lies wholly apart. Touching
        // edges count as overlap because the comparisons are strict.
        return
            !(other.P0.X > P1.X) &&
            !(other.P1.X < P0.X) &&
            !(other.P0.Y > P1.Y) &&
            !(other.P1.Y < P0.Y);
    }
}
