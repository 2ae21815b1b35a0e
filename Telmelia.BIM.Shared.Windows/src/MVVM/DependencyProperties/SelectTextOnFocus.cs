/*
 * Attached property that selects all text in a text box when it gets keyboard focus, including
 * focus that comes from a mouse click. Setting it to true subscribes two static handlers; false or
 * a non-bool value unsubscribes them. The mouse handler catches the first click on an unfocused
 * box, focuses the box itself and marks the click handled. That keeps the click from placing the
 * caret and undoing the selection made by the focus handler. Once the box has focus, clicks pass
 * through as usual.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telmelia.BIM.Shared.Windows.MVVM.Extensions;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class SelectTextOnFocus
    {
        public static readonly DependencyProperty SetProperty =
            DependencyProperty.RegisterAttached(
                "Set",
                typeof(bool),
                typeof(SelectTextOnFocus),
                new UIPropertyMetadata(false, SetPropertyChanged));

        private static void SetPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not TextBoxBase textBox)
            {
                return;
            }

            // Removing a handler that was never added has no effect, so the false branch does not
            // need to check the old value.
            if (arguments.NewValue is not bool hookSelectTextOnFocus || hookSelectTextOnFocus == false)
            {
                textBox.GotKeyboardFocus -= OnKeyboardFocusSelectText;
                textBox.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
            }
            else
            {
                textBox.GotKeyboardFocus += OnKeyboardFocusSelectText;
                textBox.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            }
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs arguments)
        {
            // OriginalSource is usually an inner visual part of the box, so the box is found by
            // walking up the visual tree.
            var textBox = (arguments.OriginalSource as DependencyObject)?.GetVisualParent<TextBoxBase>();
            if (textBox is null)
            {
                return;
            }

            // A click inside a box that already has focus places the caret as usual.
            if (textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            textBox.Focus();
            // Marking the click handled stops the box's own mouse handling, which would otherwise
            // collapse the selection to a caret.
            arguments.Handled = true;
        }

        private static void OnKeyboardFocusSelectText(object sender, KeyboardFocusChangedEventArgs arguments)
        {
            // The whole text is selected only when the element that gained focus is itself a text
            // box.
            if (arguments.OriginalSource is TextBoxBase textBox)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// These attributes offer the property in designers only on TextBoxBase types, not on their
        /// children.
        /// </summary>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        [System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        public static bool GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (bool)dependencyObject.GetValue(SetProperty);
        }

        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        [System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        public static void SetSet(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(SetProperty, value);
        }
    }
}
