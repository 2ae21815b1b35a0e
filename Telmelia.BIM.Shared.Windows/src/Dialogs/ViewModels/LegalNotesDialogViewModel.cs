/*
 * Wraps a legal notes view model with the dialog title, the accept button text and an accept
 * command. Accepting sets DialogResult to true and raises a change notification.
 * InfoDialogViewModel resets DialogResult to null before each showing because it reuses one
 * instance.
 */
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
    public sealed class LegalNotesDialogViewModel : NotifyingObject
    {
        /// <summary>
        /// Null means no result yet; this class itself only ever sets true.
        /// </summary>
        private bool? _dialogResult;

        public LegalNotesDialogViewModel(LegalNotesViewModel legalNotesViewData, string dialogTitle, string okText)
        {
            // The view model is checked before the title and button text, so a null one is
            // reported first.
            this.LegalNotesViewModel = legalNotesViewData ?? throw new ArgumentNullException(
                    paramName: nameof(legalNotesViewData));

            if (string.IsNullOrEmpty(dialogTitle))
            {
                throw new ArgumentException(message: "Value cannot be null or empty.", paramName: nameof(dialogTitle));
            }

            if (string.IsNullOrEmpty(okText))
            {
                throw new ArgumentException(message: "Value cannot be null or empty.", paramName: nameof(okText));
            }

            this.DialogTitle = dialogTitle;
            this.OkText = okText;

            this.AcceptCommand = new RelayCommand(this.OnAcceptCommand);
        }

        private void OnAcceptCommand(object sender, EventArgs e) =>
            this.DialogResult = true;

        public LegalNotesViewModel LegalNotesViewModel { get; }

        public string DialogTitle { get; }

        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                this.OnPropertyChanged(nameof(DialogResult));
            }
        }

        public string OkText { get; }
        public RelayCommand AcceptCommand { get; }
    }
}
