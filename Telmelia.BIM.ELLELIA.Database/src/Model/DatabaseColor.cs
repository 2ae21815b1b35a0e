/*
 * Wraps a System.Drawing color together with its database id. Equality looks only at the id, so
 * two instances with the same id but different colors compare equal.
 */
using System.Drawing;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class DatabaseColor : IDatabaseItem
{
    public int Id { get; }
    public Color Color { get; }

    public DatabaseColor(int id, Color color)
    {
        Id = id;
        Color = color;
    }

    /// <inheritdoc />
    public override bool Equals(object? other)
    {
        if (other is not DatabaseColor otherDatabaseColor)
        {
            return false;
        }

        return this == otherDatabaseColor;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return HashCodeHelper.Generate(Id, Color);
    }

    public static bool operator ==(DatabaseColor? a, DatabaseColor? b)
    {
        // The same reference, including both being null, is equal. When exactly one side is null,
        // the result is unequal.
        if (ReferenceEquals(a, b))
        {
            return true;
        }

        if (a is null || b is null)
        {
            return false;
        }

        return a.Id == b.Id;
    }

    public static bool operator !=(DatabaseColor? a, DatabaseColor? b)
    {
        return !(a == b);
    }
}
