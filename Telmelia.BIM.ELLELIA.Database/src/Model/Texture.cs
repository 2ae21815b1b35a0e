using System;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// A texture used as paint. The UV values of the textures are relative, the texture itself are stored as absolute pixel.
/// </summary>
public sealed class Texture
{
    /// <summary>
    /// Gets the uniqueKey. This key is composed with unique guid for parameter color and user id.
    /// </summary>
    public Guid UniqueKey { get; }

    /// <summary>
    /// Gets the texture content. It is a image stored as byte array. It is encoded within the regarding image type.
    /// </summary>
    public byte[] Content { get; }

    /// <summary>
    /// Gets the dots per inch of the texture.
    /// </summary>
    public int Dpi { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Texture"/> class.
    /// </summary>
    /// <param name="uniqueKey">The uniqueKey.</param>
    /// <param name="content">The content.</param>
    /// <param name="dpi">The dots per inch.</param>
    public Texture(
        Guid uniqueKey,
        byte[] content,
        int dpi)
    {
        UniqueKey = uniqueKey;
        // The content must be present but may be empty. The array is stored as given, not copied
        // here.
        Content = content ?? throw new ArgumentNullException(nameof(content));
        Dpi = dpi;
    }
}
