/*
 * Backs a bindable combo box with an item collection, a selected item, and enabled and visible
 * flags. Each setter does nothing when the value is unchanged and otherwise calls
 * OnPropertyChanged.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Shared
{
    public sealed class ComboViewModel<T>
        : NotifyingObject
        where T : class
    {
        public ObservableCollectionRange<T> Items { get; } = new ObservableCollectionRange<T>();

        private T _selectedItem;

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Because T is constrained to class, == compares references here, so a distinct
                // but equal instance still counts as a change.
                if (_selectedItem == value) return;

                var oldValue = _selectedItem;
                _selectedItem = value;

                // The custom event fires before the property notification, and the field already
                // holds the new value by then; switching from A to B passes (A, B).
                OnSelectedItemChanged?.Invoke(this, new ObjectInterchangedArguments<T>(oldValue, _selectedItem));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public event ObjectInterchangedDelegate<T> OnSelectedItemChanged;

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        private bool _isVisible = true;

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value) return;
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// Сбрасывает состояние <see cref="ComboViewModel{T}"/>.
        /// </summary>
        public void Reset()
        {
            // IsVisible is left untouched; clearing the selection raises OnSelectedItemChanged
            // with the old item and null only if something was selected.
            Items.Clear();
            IsEnabled = false;
            SelectedItem = null;
        }
    }
}
