/*
 * Gives reference axes for one side of a section. The horizontal axis for glazing beads is the
 * glass plane, GlassZ. The vertical X axis is the running sum of widths from ZeroOffset through
 * base, insertion, dist and sash, up to the level of the requested usage. AxisVerticalScale gives
 * the side's X direction. The contour generator and the geometry provider use these values to flip
 * contours and to centre and filter blocks.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public sealed class SectionGeometryAxisGenerator
{
    private readonly SectionSide _sectionSide;

    public SectionGeometryAxisGenerator(SectionSide sectionSide)
    {
        _sectionSide = sectionSide ?? throw new ArgumentNullException(nameof(sectionSide));
    }

    /// <summary>
    /// Only GlazingBeads has a horizontal axis. Every other usage throws, so a perspective filter
    /// applied to a side needs GlazingBeads.
    /// </summary>
    public float AxisHorizontal(ProfileUsageType profileUsageType)
    {
        // The glazing bead level (016: GlazingBeads, named GlazingBead by the glazing bead factory).
        if (profileUsageType == ProfileUsageType.GlazingBeads)
            return _sectionSide.GlassZ;

        throw new ArgumentOutOfRangeException(nameof(profileUsageType), profileUsageType, null);
    }

    /// <summary>
    /// Without a filter, the smaller of the Bottom and Top axes is used. For Bottom 40 and Top 35,
    /// the result is 35.
    /// </summary>
    public float AxisVertical(ProfileUsageType profileUsageType, SectionPerspective? sectionPerspectiveFilter = null)
    {
        if (sectionPerspectiveFilter.HasValue)
        {
            return AxisVerticalPerspective(profileUsageType, sectionPerspectiveFilter.Value);
        }
        else
        {
            var axisVerticalBottom = AxisVerticalPerspective(profileUsageType, SectionPerspective.Bottom);
            var axisVerticalTop = AxisVerticalPerspective(profileUsageType, SectionPerspective.Top);
            return Math.Min(axisVerticalBottom, axisVerticalTop);
        }
    }

    /// <summary>
    /// Example with ZeroOffset 5, BaseWidth 20, InsertionWidth 10, DistWidth 2 and SashWidth 50:
    /// Base gives 5, InsertionProfile 25, Profile_Sash 37 and GlazingBeads 87. Zero widths are
    /// added without a test, because they shift nothing.
    /// </summary>
    private float AxisVerticalPerspective(ProfileUsageType profileUsageType, SectionPerspective sectionPerspective)
    {
        var offsetVertical = _sectionSide[sectionPerspective].ZeroOffset;
        if (profileUsageType == ProfileUsageType.Base)
            return offsetVertical;

        offsetVertical += _sectionSide[sectionPerspective].BaseWidth;
        // The levels after the base are those of the insertion (016: InsertionProfile, which the insertion profiles
        // read as ReferenceConstruction), the sash (Profile_Sash) and the glazing bead (GlazingBeads).
        if (profileUsageType == ProfileUsageType.InsertionProfile)
            return offsetVertical;

        offsetVertical += _sectionSide[sectionPerspective].InsertionWidth;

        offsetVertical += _sectionSide[sectionPerspective].DistWidth;

        if (profileUsageType == ProfileUsageType.Profile_Sash)
            return offsetVertical;

        offsetVertical += _sectionSide[sectionPerspective].SashWidth;
        if (profileUsageType == ProfileUsageType.GlazingBeads)
            return offsetVertical;

        // Any usage outside the four handled levels throws.
        throw new Exception("Unable to calculate vertical section axis.");
    }

    /// <summary>
    /// Side 1 runs toward negative X and side 2 toward positive X. Any other side number, including
    /// 0, throws.
    /// </summary>
    public float AxisVerticalScale()
    {
        return _sectionSide.Side switch
        {
            1 => -1,
            2 => 1,
            _ => throw new ArgumentOutOfRangeException(nameof(_sectionSide.Side), _sectionSide.Side, null),
        };
    }
}
