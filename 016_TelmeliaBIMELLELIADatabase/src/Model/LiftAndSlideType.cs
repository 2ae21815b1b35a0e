namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Lift-and-slide values run from 1 and plain slide values from 50, keeping the two families
    /// apart; explicit values must stay fixed.
    /// </summary>
    public enum LiftAndSlideType
    {
        None = 0,
        LiftAndSlide2Rails2RiFe = 1,
        LiftAndSlide2Rails2FeLi = 2,
        LiftAndSlide2Rails2RiLe = 3,
        LiftAndSlide2Rails2ReLi = 4,
        LiftAndSlide2Rails3FeRiFe = 5,
        LiftAndSlide2Rails3FeLiFe = 6,
        LiftAndSlide2Rails4FeLiRiFe = 7,
        LiftAndSlide2Rails4ReLiRiLe = 8,
        LiftAndSlide2RailsMonorail3FeLiFi = 9,
        LiftAndSlide2RailsMonorail3FiRiFe = 10,
        LiftAndSlide3Rails3RiRmFa = 11,
        LiftAndSlide3Rails3RaRmFi = 12,
        LiftAndSlide3Rails3FiLmLa = 13,
        LiftAndSlide3Rails3FaLmLi = 14,
        LiftAndSlide3Rails3RiRmLa = 15,
        LiftAndSlide3Rails3RaRmLi = 16,
        LiftAndSlide3Rails3RiLmLa = 17,
        LiftAndSlide3Rails3RaLmLi = 18,
        Slide2Rails2RiFe = 50,
        Slide2Rails2FeLi = 51,
        Slide2Rails2RiLe = 52,
        Slide2Rails2ReLi = 53,
        Slide2Rails3FeRiFe = 54,
        Slide2Rails3FeLiFe = 55,
        Slide2Rails4FeLiRiFe = 56,
        Slide2Rails4ReLiRiLe = 57,
        Slide2RailsMonorail3FeLiFi = 58,
        Slide2RailsMonorail3FiRiFe = 59,
        Slide3Rails3RiRmFa = 60,
        Slide3Rails3RaRmFi = 61,
        Slide3Rails3FiLmLa = 62,
        Slide3Rails3FaLmLi = 63,
        Slide3Rails3RiRmLa = 64,
        Slide3Rails3RaRmLi = 65,
        Slide3Rails3RiLmLa = 66,
        Slide3Rails3RaLmLi = 67
    }
}
