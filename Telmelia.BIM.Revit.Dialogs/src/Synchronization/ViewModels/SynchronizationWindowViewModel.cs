/*
 * Backs the main synchronization window. It holds the title and header texts, accept and cancel
 * buttons, the nested SynchronizationViewModel and a flag for choosing between two layouts. The
 * constructor wires the buttons so that a click on an enabled button sets DialogResult to true or
 * false, and the view observes this through PropertyChanged. UseMasterDetailViews starts as true.
 */
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class SynchronizationWindowViewModel : NotifyingObject
    {
        private bool _useMasterDetailViews = true;
        private bool? _dialogResult = null;

        public ButtonViewModel AcceptData { get; } =
            ButtonViewModel.CreateApply(false);

        public ButtonViewModel CancelData { get; } =
            ButtonViewModel.CreateCancel(true);

        public string TitleText => TranslationSingleton.Instance.Tx("Elemente synchronisieren", 1000, 373 /* Text _ ID12 */);

        public string HeaderText => TranslationSingleton.Instance.Tx("Verwalten und synchronisieren von Verknüpfungen zwischen Familieninstanzen und Positionselementen.", 1000, 374 /* Text _ ID13 */);

        /// <summary>
        /// These two texts are fixed strings and are not fetched through TranslationSingleton like
        /// the other texts.
        /// </summary>
        public string MasterDetailText => "MasterDetail";

        public string SinglePageText => "SinglePage";

        public SynchronizationViewModel SynchronizationViewData { get; } =
            new SynchronizationViewModel();

        public new bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                // Assigning the current value returns early, so clicking the same button again
                // raises no further PropertyChanged.
                if(_dialogResult == value)
                {
                    return;
                }

                _dialogResult = value;
                base.OnPropertyChanged(nameof(DialogResult));
            }
        }

        public bool UseMasterDetailViews
        {
            get
            {
                return _useMasterDetailViews;
            }
            set
            {
                _useMasterDetailViews = value;
                base.OnPropertyChanged(nameof(UseMasterDetailViews));
            }
        }

        public SynchronizationWindowViewModel()
        {
            AcceptData.Clicked.OnExecute += (sender, args) =>
            {
                // Because of this IsEnabled check, running the command on a disabled button leaves
                // DialogResult as it is.
                if (AcceptData.IsEnabled)
                {
                    DialogResult = true;
                }
            };

            CancelData.Clicked.OnExecute += (sender, args) =>
            {
                if (CancelData.IsEnabled)
                {
                    DialogResult = false;
                }
            };
        }
    }
}
