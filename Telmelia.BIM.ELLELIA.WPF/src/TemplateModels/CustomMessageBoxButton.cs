/*
 * Bindable state for one button of a custom message box: its text, whether it is enabled, visible,
 * the default button or the cancel button, plus a click command. Each setter returns early when
 * the value is unchanged. Otherwise it raises PropertyChanged for that property alone, so bindings
 * refresh only on real changes. A new button starts enabled and visible, is neither default nor
 * cancel, and has no text.
 */
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class CustomMessageBoxButton : NotifyingObject
    {
        private string? _text;
        private bool _isEnabled = true;
        private bool _isVisible = true;
        private bool _isDefault;
        private bool _isCancel;

        /// <summary>
        /// Created once per button and never replaced, so a binding to it stays valid for the
        /// button's whole lifetime.
        /// </summary>
        public RelayCommand Clicked { get; } = new RelayCommand();

        public string? Text
        {
            get => _text;
            set
            {
                // String equality compares contents, so assigning an equal string, or null over
                // null, raises no notification.
                if (_text == value)
                {
                    return;
                }
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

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
                OnPropertyChanged(nameof(IsEnabled));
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
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (_isDefault == value)
                {
                    return;
                }
                _isDefault = value;
                OnPropertyChanged(nameof(IsDefault));
            }
        }

        public bool IsCancel
        {
            get => _isCancel;
            set
            {
                if (_isCancel == value)
                {
                    return;
                }
                _isCancel = value;
                OnPropertyChanged(nameof(IsCancel));
            }
        }
    }
}
