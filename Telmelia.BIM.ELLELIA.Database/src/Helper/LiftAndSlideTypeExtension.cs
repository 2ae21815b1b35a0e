using System;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class LiftAndSlideTypeExtension
    {
        /// <summary>
        /// Relies on the enum order: the values from LiftAndSlide2Rails2RiFe to LiftAndSlide3Rails3RaLmLi count as lift-and-slide, and
        /// those from Slide2Rails2RiFe to Slide3Rails3RaLmLi count as plain slide. A new member
        /// outside both ranges throws.
        /// </summary>
        public static SlidingType GetSlidingType(this LiftAndSlideType type)
        {
            switch (type)
            {
                case >= LiftAndSlideType.LiftAndSlide2Rails2RiFe and <= LiftAndSlideType.LiftAndSlide3Rails3RaLmLi:
                    return SlidingType.LiftAndSlide;
                case >= LiftAndSlideType.Slide2Rails2RiFe and <= LiftAndSlideType.Slide3Rails3RaLmLi:
                    return SlidingType.Slide;
            }
            throw new ArgumentOutOfRangeException(nameof(LiftAndSlideType), type, null);
        }
    }
}
