using System;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public static class LiftAndSlideTypeExtension
    {
        /// <summary>
        /// Relies on the enum order: the values from Angular to Square count as lift-and-slide, and
        /// those from WithAngularProfile to WithSquareProfile count as plain slide. A new member
        /// outside both ranges throws.
        /// </summary>
        public static SlidingType GetSlidingType(this LiftAndSlideType type)
        {
            switch (type)
            {
                case >= LiftAndSlideType.Angular and <= LiftAndSlideType.Square:
                    return SlidingType.LiftAndSlide;
                case >= LiftAndSlideType.WithAngularProfile and <= LiftAndSlideType.WithSquareProfile:
                    return SlidingType.Slide;
            }
            throw new ArgumentOutOfRangeException(nameof(LiftAndSlideType), type, null);
        }
    }
}
