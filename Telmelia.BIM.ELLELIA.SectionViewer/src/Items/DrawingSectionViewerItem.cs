/*
 * Tree node for one section of a suite, holding the section, its suite and the data accessor it
 * came from. All three are required to be non-null.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class DrawingSectionViewerItem : TreeViewItem
    {
        public DrawingSectionViewerItem(Section section,
                                        Suite suite,
                                        IDataAccessor dataAccessor)
        {
            DataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));
            Section = section ?? throw new ArgumentNullException(nameof(section));
            Suite = suite ?? throw new ArgumentNullException(nameof(suite));

            // A positive Favorite value adds a heart prefix. For example, section 12 marked as
            // favorite shows as "❤ Section 12", and otherwise as "Section 12".
            var favorite = (int)Section.Favorite > 0 ? "❤ " : string.Empty;

            Header = favorite + "Section " + Section.Id.ToString();
        }

        public Section Section { get; }

        public Suite Suite { get; }

        public IDataAccessor DataAccessor { get; }
    }
}
