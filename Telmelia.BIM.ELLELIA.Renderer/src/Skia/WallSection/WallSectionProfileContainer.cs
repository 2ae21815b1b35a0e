/*
 * Holds one wall section profile for each side: left, top, right and bottom. The constructor
 * throws ArgumentNullException if any side is null, and the properties are get-only, so all four
 * stay set for the container's lifetime.
 */
namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

public sealed class WallSectionProfileContainer
{
    public WallSectionProfile LeftWallSectionProfile { get; }
    public WallSectionProfile TopWallSectionProfile { get; }
    public WallSectionProfile RightWallSectionProfile { get; }
    public WallSectionProfile BottomWallSectionProfile { get; }

    public WallSectionProfileContainer(WallSectionProfile leftWallSectionProfile, WallSectionProfile topWallSectionProfile, WallSectionProfile rightWallSectionProfile, WallSectionProfile bottomWallSectionProfile)
    {
        // The checks run in side order, so the first null argument is the one named in the
        // exception.
        LeftWallSectionProfile = leftWallSectionProfile ?? throw new ArgumentNullException(nameof(leftWallSectionProfile));
        TopWallSectionProfile = topWallSectionProfile ?? throw new ArgumentNullException(nameof(topWallSectionProfile));
        RightWallSectionProfile = rightWallSectionProfile ?? throw new ArgumentNullException(nameof(rightWallSectionProfile));
        BottomWallSectionProfile = bottomWallSectionProfile ?? throw new ArgumentNullException(nameof(bottomWallSectionProfile));
    }
}
