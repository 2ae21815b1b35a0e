/*
 * A set of files under one identifier. The list is required, while the Guid isn't checked.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class Wavefront
{
    public Guid Identifier { get; }

    public IReadOnlyList<FileEntry> Files { get; }

    public Wavefront(IReadOnlyList<FileEntry> files, Guid identifier)
    {
        Files = files ?? throw new ArgumentNullException(nameof(files));
        Identifier = identifier;
    }
}
