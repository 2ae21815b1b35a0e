/*
 * Folds all sections into five suite-wide flags. Each flag is true once any section sets it, and
 * an empty list leaves all five false.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Factories
{
    public static class SuiteContentFactory
    {
        public static SuiteContent Create(IReadOnlyList<Section> sections)
        {
            if (sections == null) throw new ArgumentNullException(nameof(sections));

            var window = false;
            var door = false;
            var movable = false;
            var doubleCasement = false;
            var liftAndSlide = false;

            foreach (var section in sections)
            {
                window = window
                         || section.Side1.Sashtype.IsWindow()
                         || section.Side2.Sashtype.IsWindow();

                door = door
                       || section.Side1.Sashtype.IsDoor()
                       || section.Side2.Sashtype.IsDoor();

                var isSashDouble = section.DoubleCasement != 0;
                var isLiftAndSlide =
                    section.Side1.Sashtype.IsLiftAndSlide() || section.Side2.Sashtype.IsLiftAndSlide();

                // A section counts as movable only if neither side is a Frame, it is not a double
                // casement (DoubleCasement nonzero), and neither side is lift-and-slide.
                movable = movable || (section.Side1.Sashtype != DatabaseSashType.Frame &&
                                      section.Side2.Sashtype != DatabaseSashType.Frame && !isSashDouble &&
                                      !isLiftAndSlide);

                doubleCasement |= isSashDouble;
                liftAndSlide |= isLiftAndSlide;
            }

            return new SuiteContent(
                window,
                door,
                movable,
                doubleCasement,
                liftAndSlide);
        }
    }
}
