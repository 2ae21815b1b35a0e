/*
 * Attached Command property that runs a RelayCommand whenever a key goes down on the element,
 * passing the KeyEventArgs as the parameter to both CanExecute and Execute. The key handler is
 * added only when the value goes from null to non-null and removed only when it goes back to null.
 * Switching from one command to another keeps the single handler, which looks up the current
 * command at each key press.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class KeyDown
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
            DependencyProperty.RegisterAttached("Command", typeof(RelayCommand), typeof(KeyDown),
                new PropertyMetadata(OnCommandInvalidated));

        private static void OnCommandInvalidated(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not UIElement target) {
                return;
            }

            if (arguments.OldValue == null
                && arguments.NewValue != null) {
                // handledEventsToo is true, so the command still runs when the element or a child
                // has already marked the key event handled.
                target.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKey), true);
            }

            if (arguments.OldValue != null
                && arguments.NewValue == null) {
                // A new delegate for the same static method compares equal, so this removes the
                // handler added above.
                target.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKey));
            }
        }

        private static void OnKey(object sender, KeyEventArgs arguments)
        {
            if ((sender as UIElement)?.GetValue(CommandProperty) is not ICommand command) {
                return;
            }

            // Execute is skipped when CanExecute returns false for this key press.
            if (command.CanExecute(arguments)) {
                command.Execute(arguments);
            }
        }
    }
}
