/*
 * Attached Command property that runs a RelayCommand each time a key is released on the element,
 * with the KeyEventArgs as the parameter to CanExecute and Execute. Only the change from null to
 * non-null adds the KeyUp handler, and only the reverse removes it, so replacing one command with
 * another keeps one handler that reads the current value at each key release.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class KeyUp
    {
        public static RelayCommand GetCommand(DependencyObject sender)
        {
            if (sender == null) {
                throw new ArgumentNullException(nameof(sender));
            }

            return (RelayCommand) sender.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject sender, RelayCommand command)
        {
            if (sender == null) {
                throw new ArgumentNullException(nameof(sender));
            }

            sender.SetValue(CommandProperty, command);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(RelayCommand), typeof(KeyUp),
                new PropertyMetadata(OnCommandInvalidated));

        private static void OnCommandInvalidated(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not UIElement target) {
                return;
            }

            if (arguments.OldValue == null
                && arguments.NewValue != null) {
                // Passing true for handledEventsToo makes the handler run even for KeyUp events
                // that are already marked handled.
                target.AddHandler(UIElement.KeyUpEvent, new KeyEventHandler(OnKey), true);
            }

            if (arguments.OldValue != null
                && arguments.NewValue == null) {
                // Delegates over the same static method are equal, so this new instance removes
                // the one added earlier.
                target.RemoveHandler(UIElement.KeyUpEvent, new KeyEventHandler(OnKey));
            }
        }

        private static void OnKey(object sender, KeyEventArgs arguments)
        {
            // The property is typed RelayCommand, so any non-null value stored in it passes this
            // check.
            if ((sender as UIElement)?.GetValue(CommandProperty) is not RelayCommand command) {
                return;
            }

            if (command.CanExecute(arguments)) {
                command.Execute(arguments);
            }
        }
    }
}
