/*
 * Builds a close-only dialog listing third-party license notes. Each note from LegalNoteFactory
 * becomes a LegalNoteItem, the list fills LegalNotesViewModel, and the first entry is preselected.
 */
using Telmelia.BIM.ELLELIA.Core.Licenses;
using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Dialog for third party license information
/// </summary>
public sealed class ThirdPartyLicenseInformationViewModel : DialogViewModel {

	/// <summary>
	/// Constructor
	/// </summary>
	public ThirdPartyLicenseInformationViewModel() : base(GlobalTranslation.Instance.Tx("Lizenzen von Drittanbietern", 900, 705)) {
		List<LegalNoteItem> legalNotes = LegalNoteFactory.Create().Select(legalNote => new LegalNoteItem(legalNote.Name, legalNote.Note)).ToList();

		LegalNotesViewModel = new LegalNotesViewModel {
			Headline = GlobalTranslation.Instance.Tx("Lizenzen", 900, 706)
		};
		LegalNotesViewModel.Licenses.AddRange(legalNotes, true);
		// First() throws InvalidOperationException when the factory yields no notes.
		LegalNotesViewModel.SelectedLicense = LegalNotesViewModel.Licenses.First();

		// With the primary button hidden, only the cancel button remains, relabeled as close.
		PrimaryVisibility.Value = false;
		CancelText.Value = GlobalTranslation.Instance.Tx("Schließen", 900, 755);
	}


	/// <summary>
	/// Gets the legal notes view model
	/// </summary>
	public LegalNotesViewModel LegalNotesViewModel { get; }

}
