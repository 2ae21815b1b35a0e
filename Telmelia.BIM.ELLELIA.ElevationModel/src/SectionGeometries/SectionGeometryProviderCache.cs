/*
 * Memoizes SectionGeometryProvider results in a dictionary keyed by the geometry key, so repeated
 * requests with the same key return the same instance. The unique identifier is delegated to the
 * wrapped provider. Entries are never removed, and the dictionary is used without locking.
 */
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

public sealed class SectionGeometryProviderCache : ISectionGeometryProvider, IUniqueIdentifiable
{
    public SectionGeometryProviderCache(SectionGeometryProvider sectionGeometryProvider)
    {
        _sectionGeometryProvider = sectionGeometryProvider ?? throw new ArgumentNullException(nameof(sectionGeometryProvider));
    }

    public Guid UniqueIdentifier => _sectionGeometryProvider.UniqueIdentifier;

    public SectionGeometry ProvideSectionGeometry(Section section, bool mirrored, ProfileUsageType profileUsageType, int sectionSide, SectionPerspective? sectionPerspectiveFilter)
    {
        var key = SectionGeometryUtilities.GenerateGeometryKey(section, mirrored, profileUsageType, sectionSide, sectionPerspectiveFilter);

        // On a miss the geometry is computed and stored under its key, and the same instance is
        // handed out for every later request with that key.
        if (false == _cachedSectionGeometries.TryGetValue(key, out var componentGeometry))
        {
            componentGeometry = _cachedSectionGeometries[key] = _sectionGeometryProvider.ProvideSectionGeometry(section, mirrored, profileUsageType, sectionSide, sectionPerspectiveFilter);
        }

        return componentGeometry;
    }

    private readonly SectionGeometryProvider _sectionGeometryProvider;
    private readonly Dictionary<string, SectionGeometry> _cachedSectionGeometries = new Dictionary<string, SectionGeometry>();
}
