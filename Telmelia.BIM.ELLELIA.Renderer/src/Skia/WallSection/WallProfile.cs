namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

/// <summary>
/// Profile numbers of sections that the wall section treats apart.
/// </summary>
public static class WallProfile
{
    /// <summary>
    /// The profile number of a section without a main profile (the catalogue reader gives -1 when a
    /// section has no main block): such an edge has no profile to cut, so the wall section skips it.
    /// </summary>
    public const int NO_INTER_SECTION = -1;
}
