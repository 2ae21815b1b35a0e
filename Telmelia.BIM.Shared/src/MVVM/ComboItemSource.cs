/*
 * Holds the state of a selection list: its items, the selected item, and enabled and visible flags
 * that both start as true. Each setter ignores an unchanged value; otherwise it raises
 * PropertyChanged with the property's name.
 */
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.Shared.MVVM
{
    public sealed class ComboItemSource<T> : NotifyingObject where T : class
    {
        private T _selectedItem;
        private bool _isEnabled = true;
        private bool _isVisible = true;

        public ObservableCollectionRange<T> Items { get; } = new ObservableCollectionRange<T>();

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                // T is a class, so this compares references, and a distinct but equal object still
                // counts as a change.
                if (_selectedItem == value)
                {
                    return;
                }

                var previousObject = _selectedItem;
                _selectedItem = value;

                // The dedicated selection event fires before PropertyChanged and receives the
                // previous item first, then the new one.
                OnSelectedItemChanged?.Invoke(this, new ObjectInterchangedArguments<T>(previousObject, _selectedItem));
                OnPropertyChanged();
            }
        }

        public event ObjectInterchangedDelegate<T> OnSelectedItemChanged;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Items are cleared and the control is disabled before the selection is reset, so
        /// selection handlers already see an empty, disabled list. If nothing was selected, no
        /// selection event fires.
        /// </summary>
        public void Reset()
        {
            Items.Clear();
            IsEnabled = false;
            SelectedItem = null;
        }
    }
}
