/*
 * Describes one profile section of a system: its two sides, Z range, thermal values, mirroring
 * flags, and block references at full and simplified detail. The constructor requires both sides
 * and every collection, and stores the flags and numbers unchecked. Side and GetTotalWidth read
 * the two sides. GetTypeOfProfile classifies the section from DoubleCasement and BottomProfile.
 * SectionInstance wraps a section so that a mirrored instance swaps the sides.
 */
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class Section : IDatabaseItem
{
    public Section(
        int id,
        int systemId,
        int profile,
        float minZ,
        float maxZ,
        SectionSide side1,
        SectionSide side2,
        float uValue,
        float psiValue,
        FavoriteType favorite,
        Alignment alignment,
        bool notToMirror,
        int doubleCasement,
        int bottomProfile,
        bool symmetrical,
        bool mirrored,
        IReadOnlyList<BlockRef> blockRefs,
        IReadOnlyDictionary<LogiKalSimplificationLevel, IReadOnlyList<BlockRef>> blockRefsSimplified,
        IReadOnlyDictionary<DatabaseParameterType, DatabaseParameter> sectionParameters)
    {
        Id = id;
        SystemId = systemId;
        Profile = profile;
        MinZ = minZ;
        MaxZ = maxZ;

        Side1 = side1 ?? throw new ArgumentNullException(nameof(side1));
        Side2 = side2 ?? throw new ArgumentNullException(nameof(side2));

        UValue = uValue;
        PsiValue = psiValue;
        Favorite = favorite;
        this.Alignment = alignment;
        NotToMirror = notToMirror;
        DoubleCasement = doubleCasement;
        BottomProfile = bottomProfile;
        Symmetrical = symmetrical;
        Mirrored = mirrored;

        BlockRefs = blockRefs ?? throw new ArgumentNullException(nameof(blockRefs));

        BlockRefsSimplified = blockRefsSimplified ?? throw new ArgumentNullException(nameof(blockRefsSimplified));
        SectionParameters = sectionParameters ?? throw new ArgumentNullException(nameof(sectionParameters));
    }

    public int Id { get; }
    public int SystemId { get; }
    public int Profile { get; }
    public float MinZ { get; }
    public float MaxZ { get; }
    public float UValue { get; }
    public float PsiValue { get; }
    public FavoriteType Favorite { get; }
    public Alignment Alignment { get; }
    public bool NotToMirror { get; }
    public int DoubleCasement { get; }
    public int BottomProfile { get; }
    public bool Symmetrical { get; }
    public bool Mirrored { get; }
    public IReadOnlyList<BlockRef> BlockRefs { get; }

    public IReadOnlyDictionary<LogiKalSimplificationLevel, IReadOnlyList<BlockRef>>
        BlockRefsSimplified { get; }

    public IReadOnlyDictionary<DatabaseParameterType, DatabaseParameter> SectionParameters { get; }
    public SectionSide Side1 { get; }
    public SectionSide Side2 { get; }

    /// <summary>
    /// Maps side number 1 to Side1 and 2 to Side2. Any other number throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public SectionSide Side(int sectionSide)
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
    /// Computes the width across both sides from each side's range. A frame side is measured by the
    /// other side's minimum instead of its own maximum. For example, if side 1 is a frame and side
    /// 2 spans 10 to 40, then left is 10, right is 40, and the total is 50.
    /// </summary>
    public float GetTotalWidth()
    {
        Range<float> rangeSide1 = Side1.GetRange();
        Range<float> rangeSide2 = Side2.GetRange();

        float left = Side1.Sashtype == DatabaseSashType.Frame
            ? rangeSide2.Minimum
            : rangeSide1.Maximum;

        float right = Side2.Sashtype == DatabaseSashType.Frame
            ? rangeSide1.Minimum
            : rangeSide2.Maximum;

        return left + right;
    }

    /// <summary>
    /// Any nonzero DoubleCasement takes precedence over BottomProfile. The section is a base
    /// profile only when both values are 0.
    /// </summary>
    public TypeOfProfile GetTypeOfProfile()
    {
        if (DoubleCasement != 0)
        {
            return TypeOfProfile.DoubleCasementProfile;
        }

        if (BottomProfile != 0)
        {
            return TypeOfProfile.BottomProfile;
        }

        return TypeOfProfile.BaseProfile;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{GetType().Name} Id({Id})";
    }
}
