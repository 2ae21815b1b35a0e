namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Sliding family of a sliding element.
    /// </summary>
    public enum SlidingType
    {
        LiftAndSlide,
        Slide,
        // Names the callers in 014 (LiftAndSlideVariantFactory) and 023 (LiftAndSlide view models) use for the same two values.
        LiftAndSlideType = LiftAndSlide,
        SlideType = Slide,
        liftAndSlide = LiftAndSlide,
        slidingDoor = Slide,
    }
}
