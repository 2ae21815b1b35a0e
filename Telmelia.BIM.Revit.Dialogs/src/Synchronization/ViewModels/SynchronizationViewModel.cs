/*
 * Holds the synchronization item list, the selected item and a warning banner model. The selection
 * setter only accepts null or an item already in the list.
 */
using System;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class SynchronizationViewModel : NotifyingObject
    {
        private SynchronizationItemViewModel _selectedSynchronizationItem = null; 

        public ObservableCollectionRange<SynchronizationItemViewModel> SynchronizationItems { get; } =
            [];

        public SynchronizationItemViewModel SelectedSynchronizationItem
        {
            get
            {
                // If nothing is selected and the list is non-empty, reading this selects the first
                // item through the setter. A plain read can therefore raise PropertyChanged.
                if(_selectedSynchronizationItem == null && SynchronizationItems.Count > 0)
                {
                    // Link to first entry in list
                    SelectedSynchronizationItem = SynchronizationItems[0];
                }

                return _selectedSynchronizationItem;
            }

            set
            {
                // A non-null item outside the list throws ArgumentException and leaves the current
                // selection unchanged.
                if (value != null && !SynchronizationItems.Contains(value))
                {
                    throw new ArgumentException($"'{nameof(value)}' is not a part of '{nameof(SynchronizationItems)}'.");
                }

                _selectedSynchronizationItem = value;
                base.OnPropertyChanged(nameof(SelectedSynchronizationItem));
            }
        }

        public WarningViewModel WarningData { get; } =
            new WarningViewModel();
    }
}
