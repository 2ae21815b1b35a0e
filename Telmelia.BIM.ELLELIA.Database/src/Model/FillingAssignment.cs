/*
 * Represents the fillings assigned to one opening: a glass, a panel, or both. The private
 * constructor means instances come only from the three factory methods. Each factory checks that
 * every filling has the matching FillingType, and the compound one also checks that both share a
 * SharedId. Lookups go through TryGetFilling. Equality and hashing compare the ids of the two
 * fillings, not the objects.
 */
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class FillingAssignment : IEquatable<FillingAssignment>
{
    public Filling? Glass { get; }
    public Filling? Panel { get; }

    private FillingAssignment(Filling? glass, Filling? panel)
    {
        Glass = glass;
        Panel = panel;
    }

    /// <summary>
    /// Returns the id of the filling of the requested type, or -1 when that slot is empty or the
    /// type is neither glass nor panel.
    /// </summary>
    public int TryGetFillingId(FillingType fillingType)
    {
        return TryGetFilling(fillingType, out Filling? filling)
            ? filling!.Id
            : -1;
    }

    public bool TryGetFilling(FillingType fillingType, out Filling? filling)
    {
        switch (fillingType)
        {
            case FillingType.Glass:
                filling = Glass;
                break;
            case FillingType.Panel:
                filling = Panel;
                break;
            // Any other filling type yields null, so the method returns false.
            default:
                filling = null;
                break;
        }

        return filling != null;
    }

    public static FillingAssignment FromCompound(Filling glass, Filling panel)
    {
        if (glass == null)
        {
            throw new ArgumentNullException(nameof(glass));
        }

        if (glass.FillingType != FillingType.Glass)
        {
            throw new ArgumentException("glass is no Glass");
        }

        if (panel == null)
        {
            throw new ArgumentNullException(nameof(panel));
        }

        if (panel.FillingType != FillingType.Panel)
        {
            throw new ArgumentException("panel is no Panel");
        }

        // A compound pairs a glass and a panel from the same shared group, so differing SharedId
        // values are rejected.
        if (glass.SharedId != panel.SharedId)
        {
            throw new ArgumentException("Items are not in same shared group.");
        }

        return new FillingAssignment(glass, panel);
    }

    public static FillingAssignment FromGlass(Filling glass)
    {
        if (glass == null)
        {
            throw new ArgumentNullException(nameof(glass));
        }

        if (glass.FillingType != FillingType.Glass)
        {
            throw new ArgumentException("glass is no Glass");
        }

        return new FillingAssignment(glass, null);
    }

    public static FillingAssignment FromPanel(Filling panel)
    {
        if (panel == null)
        {
            throw new ArgumentNullException(nameof(panel));
        }

        if (panel.FillingType != FillingType.Panel)
        {
            throw new ArgumentException("panel is no Panel");
        }

        return new FillingAssignment(null, panel);
    }

    /// <inheritdoc />
    public bool Equals(FillingAssignment? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Compares ids only, and a missing filling counts as a null id. For example, two
        // glass-only assignments with the same glass id are equal even if the Filling objects
        // differ.
        return Glass?.Id == other.Glass?.Id && Panel?.Id == other.Panel?.Id;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return ReferenceEquals(this, obj) || Equals(obj as FillingAssignment);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // A missing filling hashes as -1, and assignments that are equal by id produce the same
        // pair of inputs.
        return HashCodeHelper.Generate(Glass?.Id ?? -1, Panel?.Id ?? -1);
    }
}
