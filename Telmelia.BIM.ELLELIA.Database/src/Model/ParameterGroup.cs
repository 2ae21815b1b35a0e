/*
 * A named parameter group with an optional picture stored as a Base64 string.
 */
using System.IO;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class ParameterGroup : IDatabaseItem
{
    public ParameterGroup(int id, string name, string? picture)
    {
        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Picture = picture;
    }

    /// <inheritdoc />
    public int Id { get; }

    public string Name { get; }
    public string? Picture { get; }

    public MemoryStream? CreatePictureStream()
    {
        string? base64EncodedString = Picture;

        // A null or empty picture gives null. Otherwise the decoded bytes back a new stream owned
        // by the caller. Invalid Base64 throws.
        return base64EncodedString is { Length: > 0 } 
            ? new MemoryStream(Convert.FromBase64String(base64EncodedString))
            : null;
    }
}
