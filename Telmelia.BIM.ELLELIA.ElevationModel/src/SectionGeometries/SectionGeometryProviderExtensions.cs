/*
 * Accepts a SectionInstance and passes on its Section and its mirrored flag. When no side is given
 * it uses side 0, the base, and when no filter is given it applies none. Both arguments are
 * checked for null first.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public static class SectionGeometryProviderExtensions
{
    public static SectionGeometry ProvideSectionGeometry(this ISectionGeometryProvider sectionGeometryProvider, SectionInstance sectionInstance, ProfileUsageType profileUsageType, int sectionSide = 0, SectionPerspective? sectionPerspectiveFilter = null)
    {
        if (sectionGeometryProvider is null)
            throw new ArgumentNullException(nameof(sectionGeometryProvider));

        if (sectionInstance is null)
            throw new ArgumentNullException(nameof(sectionInstance));

        return sectionGeometryProvider.ProvideSectionGeometry(sectionInstance.Section, sectionInstance.IsInstanceMirrored, profileUsageType, sectionSide, sectionPerspectiveFilter);
    }
}
