/*
 * Contract for uniquely identifiable providers that build a SectionGeometry from a section,
 * mirroring, profile usage, side and optional perspective filter.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public interface ISectionGeometryProvider : IUniqueIdentifiable
{
	SectionGeometry ProvideSectionGeometry(Section section, bool mirrored, ProfileUsageType profileUsageType, int sectionSide, SectionPerspective? sectionPerspectiveFilter);
}
