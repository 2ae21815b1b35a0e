/*
 * Wires key releases to a command: a RelayCommand attached to an element runs when a key goes up
 * on it. The handler is registered only when the value goes from null to non-null and unregistered
 * on the reverse change; swapping one command for another leaves it in place. The command is
 * looked up afresh for each event, and the KeyEventArgs serve as the command parameter, so the
 * command itself decides which keys matter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class KeyUp
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                name: "Command",
                propertyType: typeof(RelayCommand),
                ownerType: typeof(KeyUp),
                defaultMetadata: new PropertyMetadata(OnCommandInvalidated));

        public static RelayCommand? GetCommand(DependencyObject sender)
        {
            if (sender is null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            return (RelayCommand?)sender.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject sender, RelayCommand? command)
        {
            if (sender is null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            sender.SetValue(CommandProperty, command);
        }

        private static void OnCommandInvalidated(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not UIElement element)
            {
                return;
            }

            if (arguments.OldValue is null && arguments.NewValue is not null)
            {
                // handledEventsToo is true, so releases already handled elsewhere still reach the
                // command.
                element.AddHandler(UIElement.KeyUpEvent, new KeyEventHandler(OnKey), true);
            }

            if (arguments.OldValue is not null && arguments.NewValue is null)
            {
                element.RemoveHandler(UIElement.KeyUpEvent, new KeyEventHandler(OnKey));
            }
        }

        private static void OnKey(object sender, KeyEventArgs arguments)
        {
            var source = (sender as UIElement)?.GetValue(CommandProperty);
            // The value is cast to RelayCommand, the property's registered type; anything else
            // makes the handler return without acting.
            var command = source as RelayCommand;

            if (command is null)
            {
                return;
            }

            // When CanExecute returns false for these arguments, the release is dropped and
            // nothing runs.
            if (command.CanExecute(arguments))
            {
                command.Execute(arguments);
            }
        }
    }
}
