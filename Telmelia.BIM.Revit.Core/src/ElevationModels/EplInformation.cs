/*
 * Pairs a Guid with its configuration files. The file list is required, while the Guid isn't
 * checked.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class EplInformation
{
    public EplInformation(Guid eplGuid, IReadOnlyList<FileEntry> configuration)
    {
        EplGuid = eplGuid;
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }

    public Guid EplGuid { get; }

    public IReadOnlyList<FileEntry> Configuration { get; }
}
