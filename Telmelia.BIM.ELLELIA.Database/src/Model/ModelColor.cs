/*
 * Abstract base for model colors, each linked to a DatabaseColor. Subclasses supply the id, the
 * name, the color kind and the texture. Equality requires the same concrete type and the same Id,
 * so a RAL color and a foil with equal ids are different. The linked database color plays no part
 * in equality.
 */
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public abstract class ModelColor : IDatabaseItem
{
    public abstract int Id { get; }
    public DatabaseColor DatabaseColor { get; }

    public abstract string DisplayableName { get; }
    public abstract ModelColorType ModelColorType { get; }
    
    protected ModelColor(DatabaseColor databaseColor)
    {
        DatabaseColor = databaseColor ?? throw new ArgumentNullException(nameof(databaseColor));
    }

    /// <inheritdoc />
    public override bool Equals(object? other)
    {
        if (other is not ModelColor otherModelColor)
        {
            return false;
        }

        return this == otherModelColor;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash includes the runtime type, in line with the type check in the equality
        // operator.
        int typeHashCode = GetType().GetHashCode();
        int databaseColorHashCode = DatabaseColor.GetHashCode();
        return HashCodeHelper.Generate(Id, typeHashCode, databaseColorHashCode);
    }

    public static bool operator ==(ModelColor? a, ModelColor? b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }

        if (a is null || b is null)
        {
            return false;
        }

        if (a.GetType() != b.GetType())
        {
            return false;
        }

        return a.Id == b.Id;
    }

    public static bool operator !=(ModelColor? a, ModelColor? b)
    {
        return !(a == b);
    }

    public abstract Texture? CreateTexture();
}
