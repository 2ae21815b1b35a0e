/*
 * Plain item that pairs a section with its data accessor and precomputes two display strings from
 * the section.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class PossibleSectionItem
    {
        public PossibleSectionItem(IDataAccessor dataAccessor,
                                   Section section)
        {
            DataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));

            Section = section ?? throw new ArgumentNullException(nameof(section));

            // Here the heart follows the id with no space, so section 7 as a favorite gives "7❤".
            // OrientationText holds the Alignment value's underlying number, not its name.
            var favorite = (int)Section.Favorite > 0 ? "❤" : string.Empty;
            IdText = Section.Id.ToString() + favorite;
            OrientationText = ((int)Section.Alignment).ToString();
        }

        public IDataAccessor DataAccessor { get; }

        public Section Section { get; }

        public string IdText { get; }

        public string OrientationText { get; }
    }
}
