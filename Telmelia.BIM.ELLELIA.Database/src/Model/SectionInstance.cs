/*
 * Places a Section with an instance-level mirror flag. When the instance is mirrored, its sides
 * swap and the double-casement side flips. IsMirroredCombined XORs the instance flag with the
 * section's own Mirrored flag, so two mirrorings cancel out.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class SectionInstance
{
    public SectionInstance(Section section, bool isInstanceMirrored)
    {
        this.Section = section ?? throw new ArgumentNullException(nameof(section));
        IsInstanceMirrored = isInstanceMirrored;
    }

    public Section Section { get; }
    public bool IsInstanceMirrored { get; }
    public bool IsMirroredCombined => IsInstanceMirrored ^ Section.Mirrored;

    /// <summary>
    /// Gets the instance dependent mirrored side.
    /// </summary>
    public SectionSide Side1
    {
        get { return IsInstanceMirrored ? Section.Side2 : Section.Side1; }
    }

    /// <summary>
    /// Gets the instance dependent mirrored side.
    /// </summary>
    public SectionSide Side2
    {
        get { return IsInstanceMirrored ? Section.Side1 : Section.Side2; }
    }

    public SectionSide InstanceSide(int sectionSide)
    {
        switch (sectionSide)
        {
            case 1:
                return Side1;
            case 2:
                return Side2;
            default:
                throw new ArgumentOutOfRangeException(nameof(sectionSide), sectionSide, null);
        }
    }

    /// <summary>
    /// Maps DoubleCasement 1 or 2 to the side as seen from this instance, swapping them when it is
    /// mirrored. Any other value gives 0. For example, DoubleCasement 1 on a mirrored instance
    /// returns 2.
    /// </summary>
    public int InstanceDoubleCasementSide()
    {
        switch (Section.DoubleCasement)
        {
            case 1:
                return !IsInstanceMirrored ? 1 : 2;
            case 2:
                return !IsInstanceMirrored ? 2 : 1;
            default:
                return 0;
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{Section} InstanceMirrored({IsInstanceMirrored})";
    }
}
