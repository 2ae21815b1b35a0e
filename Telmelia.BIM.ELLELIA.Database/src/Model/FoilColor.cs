/*
 * A model color backed by a foil texture. Besides the shared database color, it holds a bitmap,
 * the bitmap's DPI and a foil key. CreateTexture turns the bitmap into a Texture whose id is a
 * name-based GUID from DisplayableName in the URL namespace, so equal names give equal texture
 * ids.
 */
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class FoilColor : ModelColor
{
    public byte[] Bitmap { get; }
    public int BitmapDpi { get; }

    public override int Id { get; }
    public int FoilKey { get; }

    public override string DisplayableName { get; }
    public override ModelColorType ModelColorType => ModelColorType.Foil;

    public FoilColor(
        int foilId,
        int foilKey,
        string displayableName,
        byte[] bitmap,
        int bitmapDpi,
        DatabaseColor databaseColor)
        : base(databaseColor)
    {
        Id = foilId;
        FoilKey = foilKey;
        DisplayableName = displayableName ?? throw new ArgumentNullException(nameof(displayableName));
        Bitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
        BitmapDpi = bitmapDpi;
    }

    public override Texture? CreateTexture()
    {
        Guid globalUniqueIdentifier =
            NameBasedGuidFactory.Create(NameBasedGuidFactory.UrlNamespace, DisplayableName);

        // An empty bitmap gives no texture, even though the GUID has already been computed.
        if (Bitmap.Length == 0)
        {
            return null;
        }

        return new Texture(globalUniqueIdentifier, Bitmap, BitmapDpi);
    }
}
