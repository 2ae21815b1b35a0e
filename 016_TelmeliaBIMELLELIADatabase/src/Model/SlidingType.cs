namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Sliding family of a sliding element.
    /// </summary>
    public enum SlidingType
    {
        LiftAndSlide,
        Slide,
    }
}
