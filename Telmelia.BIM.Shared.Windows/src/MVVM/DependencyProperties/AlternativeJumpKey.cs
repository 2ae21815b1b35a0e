/*
 * Attached property that makes a chosen key move keyboard focus to the next focusable element, as
 * Tab does. Setting any key other than Key.None adds a shared static handler to the element's
 * KeyDown event, and setting Key.None removes it. The handler does not capture the key: it reads
 * the current value back from the element on each press.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class AlternativeJumpKey
    {
        /// <summary>
        /// Registered under the name "Set", so XAML writes it as AlternativeJumpKey.Set. The
        /// default Key.None means no jump key.
        /// </summary>
        public static readonly DependencyProperty SetProperty =
            DependencyProperty.RegisterAttached(
                "Set",
                typeof(Key),
                typeof(AlternativeJumpKey),
                new UIPropertyMetadata(Key.None, AlternativeJumpKeyPropertyChanged));

        public static Key GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (Key)dependencyObject.GetValue(SetProperty);
        }

        public static void SetSet(DependencyObject dependencyObject, Key value)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(SetProperty, value);
        }

        public static void AlternativeJumpKeyPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            var newValue = (Key)arguments.NewValue;

            // Only a FrameworkElement gets the handler; other objects keep the value, but nothing
            // reacts to it.
            if (dependencyObject is not FrameworkElement element)
            {
                return;
            }

            if (newValue != Key.None)
            {
                element.KeyDown += AlternativeKeyJumpBehavior;
            }
            else
            {
                element.KeyDown -= AlternativeKeyJumpBehavior;
            }
        }

        private static void AlternativeKeyJumpBehavior(object sender, KeyEventArgs arguments)
        {
            if (sender is not FrameworkElement element)
            {
                return;
            }

            var alternativeKey = GetSet(element);
            // A key other than the configured one passes through, and the event is not marked
            // handled.
            if (arguments.Key != alternativeKey)
            {
                return;
            }

            // https://stackoverflow.com/questions/6049650/to-change-next-and-previous-focusable-element-in-wpf-using-keybindings-traversal
            var traversalRequest = new TraversalRequest(FocusNavigationDirection.Next);
            // MoveFocus with Next follows tab order from the element that carries the property.
            // The event stays unhandled, so other KeyDown handlers still see the key.
            element.MoveFocus(traversalRequest);
        }
    }
}
