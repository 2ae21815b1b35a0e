/*
 * Represents one selectable parameter value with its key, attached data of type T, a checked state
 * and a display name made of the key and an occurrence count. A real change of IsChecked raises
 * PropertyChanged first and then IsCheckedChanged with the new state.
 */
using System;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class ParameterValueViewModel<T> : NotifyingObject
    {
        private string _displayName;
        private bool _isChecked;


        public event EventHandler<bool> IsCheckedChanged;

        public ParameterValueViewModel(string valueKey, T attachedData)
        {
            ValueKey = valueKey
                ?? throw new ArgumentNullException(nameof(valueKey));

            AttachedData = attachedData;

            // Starts with a count of 0, so a key "Oak" reads "Oak (0)" until SetDisplayName
            // receives the real count.
            SetDisplayName(0);
        }

        public string ValueKey { get; }
        public T AttachedData { get; }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            private set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public void SetDisplayName(int occurs)
        {
            DisplayName = $"{ValueKey} ({occurs})";
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Assigning the current value returns early, so neither notification fires.
                if (value == _isChecked)
                {
                    return;
                }

                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                
                IsCheckedChanged?.Invoke(this, value);
            }
        }
    }
}
