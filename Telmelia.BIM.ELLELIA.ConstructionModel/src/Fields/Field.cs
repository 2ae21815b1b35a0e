/*
 * Immutable pair of a field's distance and its constraint, compared by value and hashed from both
 * numbers.
 */
using System;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

public readonly struct Field(int distance, int constraint) : IEquatable<Field>
{
    public int Distance { get; } = distance;
    public int Constraint { get; } = constraint;

    /// <summary>
    /// Valid means both values are non-negative and the distance is at least the constraint: (5, 3)
    /// passes, while (3, 5) and (-1, 0) fail.
    /// </summary>
    public bool IsValid()
    {
        return Distance >= 0 && Constraint >= 0 && !(Distance < Constraint);
    }

    public static Field CreateUnrestricted(int distance)
    {
        return new Field(distance, 0);
    }

    public bool Equals(Field other)
    {
        return Distance == other.Distance && Constraint == other.Constraint;
    }

    public override bool Equals(object obj)
    {
        return obj is Field other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCodeHelper.Generate(Distance, Constraint);
    }
}
