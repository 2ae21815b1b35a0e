/*
 * View models for the legal-notes dialog. LegalNotesDialogViewModel wraps a LegalNotesViewModel
 * together with a fixed title and OK-button text, and its AcceptCommand sets DialogResult to true.
 * LegalNotesViewModel carries a headline, a list of LegalNoteItem name/note pairs and the
 * currently selected item, and its headline and selection raise change notifications.
 */
using System;

using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Dialogs.ViewModels
{
    public sealed class LegalNoteItem
    {
        #region Constructor
        public LegalNoteItem(string name, string note)
        {
            // Null is refused, but empty strings pass.
            Name = name ?? throw new ArgumentNullException("name");
            Note = note ?? throw new ArgumentNullException("note");
        }
        #endregion


        #region Public properties
        public string Name { get; }

        public string Note { get; }
        #endregion
    }

    public sealed class LegalNotesDialogViewModel : NotifyingObject
    {
        #region Field
        private bool? _dialogResult;
        #endregion


        #region Constructor
        public LegalNotesDialogViewModel(LegalNotesViewModel legalNotesViewData, string dialogTitle, string okText)
        {
            // The reference is checked before the strings, so a null view model is reported even
            // when the title or OK text is also invalid.
            this.LegalNotesViewModel = legalNotesViewData ?? throw new ArgumentNullException("legalNotesViewData");

            if (String.IsNullOrEmpty(dialogTitle)) throw new ArgumentException("Value cannot be null or empty.", "dialogTitle"); 
            if (String.IsNullOrEmpty(okText)) throw new ArgumentException("Value cannot be null or empty.", "okText");

            DialogTitle = dialogTitle;
            OkText = okText;

            AcceptCommand = new RelayCommand(OnAcceptCommand);
        }
        #endregion


        #region Private method
        private void OnAcceptCommand(object sender, EventArgs e)
        {
            // Nothing here resets this, so a caller that reopens the dialog must first clear it
            // back to null, as InfoDialogViewModel does.
            DialogResult = true;
        }
        #endregion


        #region  Public properties > Refs
        public LegalNotesViewModel LegalNotesViewModel { get; } 
        #endregion


        #region Public properties > Bindings
        public string DialogTitle { get; }

        public bool? DialogResult
        {
            get { return _dialogResult; }

            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        public string OkText { get; }
        #endregion


        #region Public properties > Commands
        public RelayCommand AcceptCommand { get; }
        #endregion
    }

    public class LegalNotesViewModel : NotifyingObject
    {
        #region Field
        private string _headline;
        private LegalNoteItem _selectedLicense;
        #endregion


        #region Public properties
        public string Headline
        {
            get { return _headline; }

            set
            {
                _headline = value;
                OnPropertyChanged("Headline");
            }
        }

        /// <summary>
        /// Not tied to Licenses: any item or null may be set, and removing an item from the list
        /// leaves this unchanged.
        /// </summary>
        public LegalNoteItem SelectedLicense
        {
            get { return _selectedLicense; }

            set
            {
                _selectedLicense = value;
                OnPropertyChanged("SelectedLicense");
            }
        }

        /// <summary>
        /// Get-only, so bindings keep one collection instance; callers change its contents instead
        /// of replacing it.
        /// </summary>
        public Collections.ObservableCollectionRange<LegalNoteItem> Licenses { get; } = new Collections.ObservableCollectionRange<LegalNoteItem>();
        #endregion
    }
}
