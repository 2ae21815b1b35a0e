/*
 * Holds the section shown in one overview and four panels listing the suite's sections related to
 * it. Each panel covers one pairing of the section's two sides with the two relation flags.
 * UpdateSections stores the section, records whether its alignment fits this overview, and refills
 * all four panels.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels
{
	public sealed class SectionOverviewViewModel : NotifyingObject
	{
		public ObservableObject<Section> Section { get; } = new ObservableObject<Section>();
		public ObservableObject<bool> ValidOrientation { get; } = new ObservableObject<bool>(false);

		public Alignment Alignment { get; }

		public PossibleSectionViewModel SectionsTopLeft { get; }
		public PossibleSectionViewModel SectionsTopRight { get; }
		public PossibleSectionViewModel SectionsBottomLeft { get; }
		public PossibleSectionViewModel SectionsBottomRight { get; }

		public SectionOverviewViewModel(Alignment alignment)
		{
			Alignment = alignment;

			// Flags are (side, relation flag): top-left uses Side1 relations with flag Side2,
			// top-right Side2 with Side2, bottom-left Side1 with Side1, and bottom-right Side2
			// with Side1.
			SectionsTopLeft = new PossibleSectionViewModel(true, false, alignment);

			SectionsTopRight = new PossibleSectionViewModel(false, false, alignment);

			SectionsBottomLeft = new PossibleSectionViewModel(true, true, alignment);

			SectionsBottomRight = new PossibleSectionViewModel(false, true, alignment);
		}

		public void UpdateSections(Section? section, IDataAccessor dataAccessor, Suite suite)
		{
			if (dataAccessor is null)
				throw new ArgumentNullException(nameof(dataAccessor));

			if (suite is null)
				throw new ArgumentNullException(nameof(suite));

			Section.Value = section ?? throw new ArgumentNullException(nameof(section));

			// A section with an Undefined alignment counts as valid for either overview.
			ValidOrientation.Value = section.Alignment == Alignment || section.Alignment == Alignment.Undefined;

			SectionsTopLeft.GetAllPossibleSections(section, dataAccessor, suite);
			SectionsTopRight.GetAllPossibleSections(section, dataAccessor, suite);
			SectionsBottomRight.GetAllPossibleSections(section, dataAccessor, suite);
			SectionsBottomLeft.GetAllPossibleSections(section, dataAccessor, suite);
		}
	}
}
