/*
 * Attached property that runs a RelayCommand when a key is pressed on the element it is set on.
 * The handler is added when the value goes from null to non-null and removed when it goes back to
 * null. Replacing one command with another therefore keeps the existing subscription. At each
 * press the handler reads the command from the element and passes the KeyEventArgs to both
 * CanExecute and Execute.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class KeyDown
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                "Command",
                typeof(RelayCommand),
                typeof(KeyDown),
                new PropertyMetadata(OnCommandInvalidated));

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
                // Passing true for handledEventsToo makes OnKey run even for presses already
                // marked handled by child controls.
                element.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKey), true);
            }

            if (arguments.OldValue is not null && arguments.NewValue is null)
            {
                // OnKey is static, so a new delegate over it compares equal to the one added above
                // and removes it.
                element.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKey));
            }
        }

        private static void OnKey(object sender, KeyEventArgs arguments)
        {
            // sender is the element the handler was added to, so this reads the command attached
            // at that moment; it is tested as ICommand.
            var source = (sender as UIElement)?.GetValue(CommandProperty);
            var command = source as ICommand;

            if (command is null)
            {
                return;
            }

            if (command.CanExecute(arguments))
            {
                command.Execute(arguments);
            }
        }
    }
}
