/*
 * Holds the message box's title, content and result. Apply sets Result to true and Cancel sets it
 * to false.
 */
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox.ViewModels
{
    public sealed class EnhancedMessageBoxViewModel : NotifyingObject
    {
        /// <summary>
        /// Nullable, so that no choice made yet is distinct from Cancel.
        /// </summary>
        public ObservableObject<bool?> Result { get; } = new ObservableObject<bool?>();
        public ObservableObject<string> Title { get; } = new ObservableObject<string>();
        public ObservableObject<string> Content { get; } = new ObservableObject<string>();

        public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply();
        public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel();

        public EnhancedMessageBoxViewModel()
        {
            Apply.Clicked.OnExecute += (sender, e) =>
            {
                Result.Value = true;
            };

            Cancel.Clicked.OnExecute += (sender, e) =>
            {
                Result.Value = false;
            };
        }
    }
}
