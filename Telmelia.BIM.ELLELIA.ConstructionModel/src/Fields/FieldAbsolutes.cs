/*
 * Maps grid points to absolute coordinates using two arrays of running positions, one per axis,
 * such as those from FieldAxis.CalculateAbsolutes. The indexer turns a point into a vector of its
 * X and Y entries. The size and direction methods are differences of such entries, so every result
 * is in the units the axis distances were given in.
 */
using System;
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

public sealed class FieldAbsolutes
{
    private readonly int[] _absolutesX;
    private readonly int[] _absolutesY;

    public FieldAbsolutes(int[] valuesX, int[] valuesY)
    {
        _absolutesX = valuesX ?? throw new ArgumentNullException(nameof(valuesX));
        _absolutesY = valuesY ?? throw new ArgumentNullException(nameof(valuesY));
    }

    public Vector2 this[Point location]
    {
        get
        {
            if (location.X < 0 || location.X > _absolutesX.Length)
                throw new ArgumentOutOfRangeException(nameof(location.X), location.X, null);

            if (location.Y < 0 || location.Y > _absolutesY.Length)
                throw new ArgumentOutOfRangeException(nameof(location.Y), location.Y, null);

            int absoluteX = _absolutesX[location.X];
            int absoluteY = _absolutesY[location.Y];

            return new Vector2(absoluteX, absoluteY);
        }
    }

    /// <summary>
    /// The last entries are the far edges, which give the whole extent when the arrays start at 0.
    /// </summary>
    public Vector2 GetSize()
    {
        int absoluteX = _absolutesX[^1];
        int absoluteY = _absolutesY[^1];

        return new Vector2(absoluteX, absoluteY);
    }

    /// <summary>
    /// Size of one field is the gap between its grid line and the next, so with X absolutes [0, 3,
    /// 8], field X = 1 gives 8 - 3 = 5.
    /// </summary>
    public Vector2 GetSize(Point field)
    {
        if (field.X < 0 || field.X >= _absolutesX.Length)
            throw new ArgumentOutOfRangeException(nameof(field.X), field.X, null);

        if (field.Y < 0 || field.Y >= _absolutesY.Length)
            throw new ArgumentOutOfRangeException(nameof(field.Y), field.Y, null);

        int fieldX = _absolutesX[field.X + 1] - _absolutesX[field.X];
        int fieldY = _absolutesY[field.Y + 1] - _absolutesY[field.Y];

        return new Vector2(fieldX, fieldY);
    }

    public Vector2 GetDirectionNormalized(Point locationStart, Point locationEnd)
    {
        Vector2 direction = GetDirection(locationStart, locationEnd);
        return Vector2.Normalize(direction);
    }

    public Vector2 GetDirection(Point locationStart, Point locationEnd)
    {
        Vector2 absoluteStart = this[locationStart], absoluteEnd = this[locationEnd];
        return absoluteEnd - absoluteStart;
    }

    /// <summary>
    /// Counts of grid lines per axis, which is one more than the field count when the arrays come
    /// from a FieldAxis.
    /// </summary>
    public Point Length => new(_absolutesX.Length, _absolutesY.Length);
}
