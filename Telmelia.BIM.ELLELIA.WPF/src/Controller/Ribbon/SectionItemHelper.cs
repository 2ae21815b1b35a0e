/*
 * Fills a ribbon combo with profile entries built from block data. The creation method drops
 * non-positive ids, loads each block, mirrors it for interior views, sorts the entries and picks
 * the one matching the selected id. It then hands them to SetComboProfileSelectionItems, which
 * replaces the combo's items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public static class SectionItemHelper
{
	#region Public

	public static void CreateComboSingleProfileSelectionItems(Construction construction,
		RibbonCombo<ProfileSelectionItem<int>> itemSource, IReadOnlyList<int> profileIds, int profileIdSelected,
		SectionPerspective sectionPerspective)
	{
		if (construction is null)
		{
			throw new ArgumentNullException(nameof(construction));
		}

		if (itemSource is null)
		{
			throw new ArgumentNullException(nameof(itemSource));
		}

		if (profileIds is null)
		{
			throw new ArgumentNullException(nameof(profileIds));
		}

		var dataAccessor = construction.ElevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
		// An interior view mirrors the X axis, so a block point (10, 5) becomes (-10, 5). Other
		// perspectives keep coordinates unchanged.
		var matrix = sectionPerspective is SectionPerspective.Interior
			? Matrix3x2.CreateScale(-1, 1)
			: Matrix3x2.Identity;

		// Ids of zero or below are skipped, so [0, 7, 3] yields entries for 7 and 3 only.
		var list = profileIds
			.Where(profileId => profileId > 0)
			.Select(profileId => GetTransformedBlock(profileId, matrix, dataAccessor))
			.ToList();

		// Ordinal comparison sorts by code unit, so "Z" comes before "a".
		list.Sort((x, y) => string.Compare(x.Descriptions[0].CompleteProfileText, y.Descriptions[0].CompleteProfileText, StringComparison.Ordinal));
		// If no entry's Profile equals profileIdSelected, selectedItem stays null and is passed on
		// as null.
		var selectedItem = list.FirstOrDefault(item => item.Profile.Equals(profileIdSelected));

		SetComboProfileSelectionItems(itemSource, list, selectedItem);
	}

	#endregion

	#region Private

	private static ProfileSelectionItem<int> GetTransformedBlock(int profileId, Matrix3x2 matrix, IDataAccessor dataAccessor)
	{
		var block = dataAccessor.GetBlockBy(profileId);
		var blockTransformed = block.CloneTransformed(matrix);
		var translatedName = new TranslatedText(() => blockTransformed.Name.Trim());

		var sectionRowDescription = new TranslatedText(() => blockTransformed.Description.Trim());
		var profileSelectionDescription = new ProfileSelectionDescription(TranslatedText.Nulled, translatedName, sectionRowDescription);

		var profileSelectionItem = new ProfileSelectionItem<int>(blockTransformed.Id, new List<ProfileSelectionDescription> { profileSelectionDescription }, translatedName.Text);

		// The tooltip gets the transformed elements, so its preview matches the mirrored
		// perspective.
		profileSelectionItem.ToolTip.SetSectionBlocks(blockTransformed.Elements);

		return profileSelectionItem;
	}

	#endregion

	#region Public

	public static void SetComboProfileSelectionItems<T>(this RibbonCombo<ProfileSelectionItem<T>> itemSource,
		IReadOnlyList<ProfileSelectionItem<T>> items, ProfileSelectionItem<T> selectedItem)
	{
		if (itemSource is null)
		{
			throw new ArgumentNullException(nameof(itemSource));
		}

		if (items is null)
		{
			throw new ArgumentNullException(nameof(items));
		}

		// An empty list disables the combo. The items are replaced rather than appended, and the
		// selection is set after the new items are in place.
		itemSource.IsEnabled.Value = items.Count > 0;
		itemSource.Items.AddRange(items, clearBeforeAdd: true);
		itemSource.SelectedItem = selectedItem;
	}

	#endregion
}
