/*
 * The origin of an element coming from LogiKal, kept as seven Guids. OriginType is always LogiKal.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin;

public sealed class LogiKalElementOrigin : IElementOrigin
{
    /// <summary>
    /// All seven Guids are stored as given, and none is checked. Guid.Empty is therefore accepted
    /// for any of them.
    /// </summary>
    public LogiKalElementOrigin(Guid guid, Guid versionGuid, Guid previousVersionGuid, Guid originGuid, Guid eplGuid, Guid projectGuid, Guid instanceGuid)
    {
        Guid = guid;
        VersionGuid = versionGuid;
        PreviousVersionGuid = previousVersionGuid;
        OriginGuid = originGuid;
        EplGuid = eplGuid;
        ProjectGuid = projectGuid;
        InstanceGuid = instanceGuid;
    }

    public Guid Guid { get; }

    public Guid VersionGuid { get; }

    public Guid PreviousVersionGuid { get; }

    public Guid OriginGuid { get; }

    public Guid EplGuid { get; }

    public Guid ProjectGuid { get; }

    public Guid InstanceGuid { get; }

    public OriginType OriginType => OriginType.LogiKal;
}
