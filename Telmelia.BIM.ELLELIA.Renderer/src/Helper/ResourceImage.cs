/*
 * Holds raw image bytes together with an identifier, a DPI and a format, and converts SVG data
 * into a SkiaSharp picture. ResourceImageLoader exposes the embedded warning resource as one
 * shared instance.
 */
using System.Drawing;
using System.IO;
using Telmelia.BIM.ELLELIA.Renderer.Properties;
using Telmelia.BIM.Shared.DataModel;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public sealed class ResourceImage : IUniqueIdentifiable
{
    /// <summary>
    /// Each call creates a new Guid, so two images built from the same bytes still get different
    /// identifiers.
    /// </summary>
    public ResourceImage(byte[] image, int imageDpi, ResourceImageType imageType)
        : this(Guid.NewGuid(), image, imageDpi, imageType)
    {
    }

    public ResourceImage(Guid uniqueIdentifier, byte[] image, int imageDpi, ResourceImageType imageType)
    {
        UniqueIdentifier = uniqueIdentifier;
        Image = image ?? throw new ArgumentNullException(nameof(image));
        ImageDpi = imageDpi;
        ImageType = imageType;
    }

    public Guid UniqueIdentifier { get; }
    public byte[] Image { get; }
    public int ImageDpi { get; }
    public ResourceImageType ImageType { get; }

    /// <summary>
    /// Only SVG is converted: the bytes are read through a MemoryStream that is disposed once
    /// SKSvg.Load returns. Png throws NotImplementedException, and any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public SKPicture ToSkPicture()
    {
        switch (ImageType)
        {
            case ResourceImageType.Png:
                throw new NotImplementedException(nameof(ResourceImageType.Png));
            case ResourceImageType.Svg:
                using (var stream = new MemoryStream(Image))
                    return new SKSvg().Load(stream);
            default:
                throw new ArgumentOutOfRangeException(nameof(ImageType));
        }
    }
}

public static class ResourceImageLoader
{
    /// <summary>
    /// The static initializer builds this once with 96 DPI, and every caller receives the same
    /// instance.
    /// </summary>
    public static ResourceImage WarningImage { get; } = new(Resources.Warning, 96, ResourceImageType.Svg);
}
