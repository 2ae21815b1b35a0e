/*
 * Holds bindable state for a list of legal notes: a headline, the list itself and the selected
 * item, with no check that the selection belongs to the list.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
	public class LegalNotesViewModel : NotifyingObject
	{
		private string _headline;
		private LegalNoteItem _selectedLicense;

		public string Headline
		{
			get => _headline;
			set
			{
				_headline = value;
				this.OnPropertyChanged(nameof(Headline));
			}
		}

		public LegalNoteItem SelectedLicense
		{
			get => _selectedLicense;
			set
			{
				_selectedLicense = value;
				this.OnPropertyChanged(nameof(SelectedLicense));
			}
		}

		/// <summary>
		/// Starts empty, and SelectedLicense stays null until a caller sets it.
		/// </summary>
		public ObservableCollectionRange<LegalNoteItem> Licenses { get; } = new();
	}
}
