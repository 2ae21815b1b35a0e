/*
 * Holds the bindable state of a custom message box: title, message, a button collection that
 * callers fill, a nullable dialog result, and a fixed translated button that opens the log viewer
 * for the shared logger.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.Framework.Translation;
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class CustomMessageBoxViewModel : NotifyingObject
    {
        public ObservableObject<string> WindowTitle { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<string> Message { get; } = new ObservableObject<string>(string.Empty);
        public ObservableCollectionRange<CustomMessageBoxButton> Buttons { get; } = new ObservableCollectionRange<CustomMessageBoxButton>();
        public CustomMessageBoxButton LogButton { get; } = new CustomMessageBoxButton() { Text = GlobalTranslation.Instance.Tx("Log anzeigen", 900, 610) };
        public ObservableObject<bool?> DialogResult { get; } = new ObservableObject<bool?>();

        public CustomMessageBoxViewModel(string windowTitle, string message)
        {
            // A null title or message throws, but empty strings are accepted.
            WindowTitle.Value = windowTitle ?? throw new ArgumentNullException(nameof(windowTitle));
            Message.Value = message ?? throw new ArgumentNullException(nameof(message));
            // Each click of the log button opens the log viewer dialog for
            // LoggerSingleton.Instance.
            LogButton.Clicked.OnExecute += (object sender, System.EventArgs args) => LogViewerDialogViewFactory.ShowDialog(LoggerSingleton.Instance);
        }
    }
}
