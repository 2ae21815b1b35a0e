/*
 * Links a profile alignment to a construction Guid. Both are stored unchecked.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class WallSectionProfile
{
    public ProfileAlignment Alignment { get; }

    public Guid ConstructionGuid { get; }

    public WallSectionProfile(ProfileAlignment alignment, Guid constructionGuid)
    {
        Alignment = alignment;
        ConstructionGuid = constructionGuid;
    }
}
