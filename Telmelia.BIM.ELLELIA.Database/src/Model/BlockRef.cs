/*
 * Holds one placement of a block inside a section: which block, its scale on each axis, a rotation
 * angle, an origin offset, a side and a usage type. Block.CloneTransformed reads these values and
 * negates Angle to build a scale, rotate, translate matrix.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class BlockRef : IDatabaseItem
{
    public BlockRef(
        int id,
        int blockId,
        float scaleX,
        float scaleY,
        float angle,
        float x0,
        float y0,
        int side,
        ProfileUsageType profileUsageType)
    {
        // Both ids must be positive, so a reference can never carry Block.UnknownId (-1) or 0.
        if (id <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(id));
        }

        if (blockId <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(blockId));
        }

        Id = id;
        BlockId = blockId;
        ScaleX = scaleX;
        ScaleY = scaleY;
        Angle = angle;
        X0 = x0;
        Y0 = y0;
        Side = side;
        this.ProfileUsageType = profileUsageType;
    }

    /// <inheritdoc />
    public int Id { get; }

    public int BlockId { get; }
    public float ScaleX { get; }
    public float ScaleY { get; }
    public float Angle { get; }
    public float X0 { get; }
    public float Y0 { get; }
    public int Side { get; }
    public ProfileUsageType ProfileUsageType { get; }
}
