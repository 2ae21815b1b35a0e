/*
 * Attached property "Set" that names an extra key which, when pressed on a FrameworkElement, moves
 * keyboard focus to the next element as Tab would. Setting any key other than Key.None hooks the
 * element's KeyDown event, and setting Key.None unhooks it. The handler reads the attached value
 * at each key press, so it compares against the key that is current at that moment.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class AlternativeJumpKey
    {
        public static Key GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (Key) dependencyObject.GetValue(SetProperty);
        }

        public static void SetSet(DependencyObject dependencyObject, Key value)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(SetProperty, value);
        }

        public static readonly DependencyProperty SetProperty =
            DependencyProperty.RegisterAttached("Set", typeof(Key), typeof(AlternativeJumpKey),
                new UIPropertyMetadata(Key.None, AlternativeJumpKeyPropertyChanged));

        public static void AlternativeJumpKeyPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            var key = (Key) arguments.NewValue;
            // Targets that are not FrameworkElements are left untouched.
            var element = dependencyObject as FrameworkElement;
            if (element == null) {
                return;
            }

            if (key != Key.None) {
                element.KeyDown += AlternativeKeyJumpBehavior;
            } else {
                element.KeyDown -= AlternativeKeyJumpBehavior;
            }
        }

        private static void AlternativeKeyJumpBehavior(object sender, KeyEventArgs arguments)
        {
            var element = sender as FrameworkElement;
            if (element == null) {
                return;
            }

            // The event is not marked handled here, so the key press still reaches later handlers
            // after focus has moved.
            var alternativeJumpKey = GetSet(element);
            if (arguments.Key != alternativeJumpKey) {
                return;
            }

            // Next follows the tab order from this element.
            var request = new TraversalRequest(FocusNavigationDirection.Next);
            element.MoveFocus(request);
        }
    }
}
