/*
 * Computes the rectangular outline of one profile level of a section: an X range and a Z range,
 * with separate results for the Bottom and Top perspectives. GenerateContours asks GenerateContour
 * for Bottom and then for Top. GenerateContour sends side 0 to the base calculation and any other
 * side to the side calculation. For a side, it then applies that side's X direction from
 * SectionGeometryAxisGenerator. The side calculation walks outward from ZeroOffset through the
 * same levels and in the same order as SectionGeometryAxisGenerator. A null result means the
 * requested level has no width.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public sealed class SectionContourGenerator
{
    /// <summary>
    /// The result has at most two entries and is empty when neither perspective yields a contour.
    /// Each contour is keyed by the perspective stored in the contour itself.
    /// </summary>
    public static IReadOnlyDictionary<SectionPerspective, SectionContour> GenerateContours(Section section, ProfileUsageType profileUsageType, int sectionSide)
    {
        if (section is null)
            throw new ArgumentNullException(nameof(section));

        var contours = new Dictionary<SectionPerspective, SectionContour>();

        var sectionContourFromBottom = GenerateContour(section, profileUsageType, sectionSide, SectionPerspective.Bottom);
        if (sectionContourFromBottom != null)
            contours.Add(sectionContourFromBottom.SectionPerspective, sectionContourFromBottom);

        var sectionContourFromTop = GenerateContour(section, profileUsageType, sectionSide, SectionPerspective.Top);
        if (sectionContourFromTop != null)
            contours.Add(sectionContourFromTop.SectionPerspective, sectionContourFromTop);

        return contours;
    }

    public static SectionContour? GenerateContour(Section section, ProfileUsageType profileUsageType, int sectionSide, SectionPerspective sectionPerspective)
    {
        if (section is null)
            throw new ArgumentNullException(nameof(section));

        // Side 0 is the base, which spans both sides. Any other side number is resolved through
        // section.Side and measured from that side's own ZeroOffset.
        var result = sectionSide == 0
            ? GenerateContourBase(section, profileUsageType, sectionPerspective)
            : GenerateContourSide(section, profileUsageType, section.Side(sectionSide), sectionPerspective);

        if (result is null)
            return null;

        // Side contours are built on positive X. For side 1 the scale is -1, which mirrors the
        // contour, so 10..25 becomes -25..-10. For side 2 the scale is 1 and the contour is
        // unchanged. The base (side 0) keeps the identity transform.
        var transform = Matrix3x2.Identity;

        if (sectionSide != 0)
        {
            var sashGenerator = new SectionGeometryAxisGenerator(section.Side(sectionSide));
            transform = Matrix3x2.CreateScale(sashGenerator.AxisVerticalScale(), 1f);
        }

        return result.CloneTransformed(transform);
    }

    private static SectionContour? GenerateContourBase(Section section, ProfileUsageType profileUsageType, SectionPerspective sectionPerspective)
    {
        var side1_Widths = section.Side1[sectionPerspective];
        var side2_Widths = section.Side2[sectionPerspective];

        // A width whose magnitude is 1e-7 or less counts as absent. The same threshold is used for
        // every width test in this class.
        var side1_Exists = Math.Abs(side1_Widths.BaseWidth) > 1e-07f;
        var side2_Exists = Math.Abs(side2_Widths.BaseWidth) > 1e-07f;

        if (!side1_Exists && !side2_Exists)
            return null;

        // The base rectangle exists only for the Base usage. Every other usage gets null here,
        // even when both sides have a base width.
        if (profileUsageType != ProfileUsageType.Base)
            return null;

        // contourZ1 is half the section height. Bottom takes the upper half and Top the lower
        // half. For MinZ 0 and MaxZ 80, Bottom spans 40..80 and Top spans 0..40.
        var contourZ1 = (section.MaxZ - section.MinZ) / 2f;
        var contourZ0 = section.MinZ + ((sectionPerspective == SectionPerspective.Bottom) ? contourZ1 : 0f);

        // A hinged side 1 moves the left edge to side 2's ZeroOffset. Otherwise the left edge lies
        // at -(ZeroOffset + BaseWidth) of side 1; with ZeroOffset 5 and BaseWidth 20 that is -25.
        // The right edge mirrors this rule using side 2, and when side 2 is hinged it uses
        // -side1.ZeroOffset.
        var contourLeft = section.Side1.Sashtype == DatabaseSashType.Hinged
            ? side2_Widths.ZeroOffset
            : -side1_Widths.ZeroOffset - side1_Widths.BaseWidth;

        var contourRight = section.Side2.Sashtype == DatabaseSashType.Hinged
            ? -side1_Widths.ZeroOffset
            : side2_Widths.ZeroOffset + side2_Widths.BaseWidth;

        return new SectionContour(sectionPerspective, contourLeft, contourRight, contourZ0, contourZ0 + contourZ1);
    }

    private static SectionContour? GenerateContourSide(Section section, ProfileUsageType profileUsageType, SectionSide sectionSide, SectionPerspective sectionPerspective)
    {
        // start accumulates X past each level that comes before the requested one. The Base usage
        // is not handled here, so a side request for Base ends in null.
        var sectionPerspectiveWidths = sectionSide[sectionPerspective];

        var start = sectionPerspectiveWidths.ZeroOffset;

        start += sectionPerspectiveWidths.BaseWidth;

        // An InsertionProfile rectangle uses the half-height split of the whole section, not of
        // the side. Any other usage just steps past the insertion width.
        if (Math.Abs(sectionPerspectiveWidths.InsertionWidth) > 1e-07f)
        {
            // The same levels as SectionGeometryAxisGenerator: insertion, sash, glazing bead.
            if (profileUsageType == ProfileUsageType.InsertionProfile)
            {
                var z1 = (section.MaxZ - section.MinZ) / 2f;
                var z0 = section.MinZ + ((sectionPerspective == SectionPerspective.Bottom) ? z1 : 0f);

                return new SectionContour(sectionPerspective, start, start + sectionPerspectiveWidths.InsertionWidth, z0, z0 + z1);
            }
            else
            {
                start += sectionPerspectiveWidths.InsertionWidth;
            }
        }

        // No usage stops at the dist level. Its width only shifts the sash and glazing-bead
        // levels.
        if (Math.Abs(sectionPerspectiveWidths.DistWidth) > 1e-07f)
        {
            start += sectionPerspectiveWidths.DistWidth;
        }

        if (Math.Abs(sectionPerspectiveWidths.SashWidth) > 1e-07f)
        {
            if (profileUsageType == ProfileUsageType.Profile_Sash)
            {
                // The sash Z range is half the side's own height, not half the section's height.
                var z1 = (sectionSide.MaxZ - sectionSide.MinZ) / 2f;
                var z0 = sectionSide.MinZ + ((sectionPerspective == SectionPerspective.Bottom) ? z1 : 0f);

                return new SectionContour(sectionPerspective, start, start + sectionPerspectiveWidths.SashWidth, z0, z0 + z1);
            }
            else
            {
                start += sectionPerspectiveWidths.SashWidth;
            }
        }

        // The glazing-bead Z range is bounded on one edge by the glass: GlassZ to GlassZ plus the
        // filling thickness. With GlassZ 30, a thickness of 24 and side Z 0..80, Bottom spans
        // 30..80 and Top spans 0..54.
        if (Math.Abs(sectionPerspectiveWidths.GlazingBeadWidth) > 1e-07f
            && profileUsageType == ProfileUsageType.GlazingBeads
            )
        {
            var glassZ0 = sectionSide.GlassZ;
            var glassZ1 = glassZ0 + sectionSide.Filling.TotalThickness;

            float start_z, end_z;
            // Without a sash width, the outer Z bounds come from the whole section rather than
            // from the side.
            if (sectionSide.HasSashWidth)
            {
                start_z = sectionPerspective == SectionPerspective.Bottom ? glassZ0 : sectionSide.MinZ;
                end_z = sectionPerspective == SectionPerspective.Bottom ? sectionSide.MaxZ : glassZ1;
            }
            else
            {
                start_z = sectionPerspective == SectionPerspective.Bottom ? glassZ0 : section.MinZ;
                end_z = sectionPerspective == SectionPerspective.Bottom ? section.MaxZ : glassZ1;
            }

            return new SectionContour(sectionPerspective, start, start + sectionPerspectiveWidths.GlazingBeadWidth, start_z, end_z);
        }

        // Null is returned when the requested level has zero width or the usage has no level on a
        // side.
        return null;
    }
}
