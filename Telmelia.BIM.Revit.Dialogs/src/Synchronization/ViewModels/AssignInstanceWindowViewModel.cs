/*
 * Backs a dialog where the user picks one instance from a combobox and then confirms or cancels.
 * Callers fill InstanceComboboxItems. Choosing an item switches the accept button's IsEnabled on
 * or off. The click handlers wired in the constructor write the nullable DialogResult, whose
 * change notification lets the view react. DialogResult stays null until one of the enabled
 * buttons runs.
 */
using System;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.Dialogs.Synchronization.Templates;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class AssignInstanceWindowViewModel : NotifyingObject
    {
        private Boolean? _dialogResult = null;
        private InstanceComboboxItem _selectedInstanceComboboxItem = null;

        public ButtonViewModel AcceptData { get; } =
            ButtonViewModel.CreateApply(false);

        public ButtonViewModel CancelData { get; } =
            ButtonViewModel.CreateCancel(true);

        public string TitleText => TranslationSingleton.Instance.Tx("Elementzuordnung", 1000, 359 /* Text _ ID3 */);

        public string InstanceComboboxText { get; } =
            $"{TranslationSingleton.Instance.Tx("Element", 1000, 437 /* Text _ ID1 */)}:";

        public ObservableCollectionRange<InstanceComboboxItem> InstanceComboboxItems { get; } =
            [];

        /// <summary>
        /// Hides the inherited DialogResult member. The setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public new Boolean? DialogResult
        {
            get
            {
                return this._dialogResult;
            }
            set
            {
                this._dialogResult = value;
                base.OnPropertyChanged(nameof(DialogResult));
            }
        }

        public InstanceComboboxItem SelectedInstanceComboboxItem
        {
            get
            {
                return this._selectedInstanceComboboxItem;
            }
            set
            {
                this._selectedInstanceComboboxItem = value;
                base.OnPropertyChanged(nameof(SelectedInstanceComboboxItem));

                // Accept can only be used while an item is selected. Setting null, for example
                // after the list is cleared, disables it again.
                this.AcceptData.IsEnabled = value != null;
            }
        }

        public AssignInstanceWindowViewModel()
        {
            this.AcceptData.Clicked.OnExecute += (sender, args) =>
            {
                // Checked again here, so running the command while nothing is selected leaves
                // DialogResult untouched.
                if (this.AcceptData.IsEnabled)
                {
                    this.DialogResult = true;
                }
            };

            this.CancelData.Clicked.OnExecute += (sender, args) =>
            {
                if (this.CancelData.IsEnabled)
                {
                    this.DialogResult = false;
                }
            };
        }
    }
}
