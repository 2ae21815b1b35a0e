/*
 * Wraps a MenuEntry so it can be bound as a dialog button. Each display property reads straight
 * through to the wrapped entry. The command passes that same entry to the callback given at
 * construction, so the callback receives its Tag and DialogResult. Both constructor arguments are
 * required.
 */
using System;
using System.Windows.Input;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels
{
    public sealed class MenuButton<T>
    {
        private readonly MenuEntry<T> _menuEntry;
        private readonly Action<MenuEntry<T>> _closeDialogAction;
        public MenuButton(MenuEntry<T> menuEntry, Action<MenuEntry<T>> closeDialogAction)
        {
            _menuEntry = menuEntry ?? throw new ArgumentNullException(nameof(menuEntry));
            _closeDialogAction = closeDialogAction ?? throw new ArgumentNullException(nameof(closeDialogAction));

            Command = new RelayCommand(onExecute: OnCommandExecute);
        }

        /// <summary>
        /// Sender and event arguments are ignored, so every execution passes the same entry.
        /// </summary>
        private void OnCommandExecute(object sender, EventArgs e)
        {
            _closeDialogAction.Invoke(_menuEntry);
        }

        public string Text => _menuEntry.Text;

        public T Tag => _menuEntry.Tag;

        public bool DialogResult => _menuEntry.DialogResult;

        public bool IsDefault => _menuEntry.IsDefault;

        public bool IsCancel => _menuEntry.IsCancel;

        public bool IsEnabled => _menuEntry.IsEnabled;

        public ICommand Command { get; }
    }
}
