/*
 * A model color identified by a RAL id and a display name. It is a plain color, so CreateTexture
 * always returns null.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class RalColor : ModelColor
{
    public override int Id { get; }

    public override string DisplayableName { get; }
    public override ModelColorType ModelColorType => ModelColorType.RalColor;

    public RalColor(int ralId, string displayableName, DatabaseColor databaseColor)
        : base(databaseColor)
    {
        // The RAL id serves as the Id that ModelColor uses for equality.
        Id = ralId;
        DisplayableName = displayableName ?? throw new ArgumentNullException(nameof(displayableName));
    }

    public override Texture? CreateTexture()
    {
        return null;
    }
}
