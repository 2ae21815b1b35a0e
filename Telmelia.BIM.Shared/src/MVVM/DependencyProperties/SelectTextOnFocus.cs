/*
 * Attached property "Set" that makes a text box select all of its text when it gets keyboard
 * focus, whether by keyboard or by mouse. Setting it to true hooks GotKeyboardFocus and
 * PreviewMouseLeftButtonDown on a TextBoxBase, setting it to false unhooks both, and other element
 * types are ignored. The mouse handler is needed because a plain click would focus the box and
 * then place the caret, which wipes out the selection made on focus.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telmelia.BIM.Shared.MVVM.Extensions;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class SelectTextOnFocus
    {
        public static readonly DependencyProperty SetProperty =
            DependencyProperty.RegisterAttached("Set", typeof(bool), typeof(SelectTextOnFocus),
                new UIPropertyMetadata(false, SetPropertyChanged));

        private static void SetPropertyChanged(DependencyObject             dependencyObject,
                                               DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not TextBoxBase textBox) {
                return;
            }

            if (arguments.NewValue as bool? == true) {
                textBox.GotKeyboardFocus += OnKeyboardFocusSelectText;
                textBox.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            } else {
                textBox.GotKeyboardFocus -= OnKeyboardFocusSelectText;
                textBox.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
            }
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs arguments)
        {
            // The click may start in an inner part of the template, so the visual tree is walked
            // up to the enclosing TextBoxBase; a source that is not a DependencyObject gives null
            // and the click is left alone.
            var textBoxBase = (arguments.OriginalSource as DependencyObject).GetVisualParent<TextBoxBase>();
            if (textBoxBase == null) {
                return;
            }

            // Once the box already has focus, clicks act normally, so the user can place the caret
            // or select part of the text.
            if (textBoxBase.IsKeyboardFocusWithin) {
                return;
            }

            textBoxBase.Focus();
            // Marking the press handled stops the text box from moving the caret and clearing the
            // selection that SelectAll just made.
            arguments.Handled = true;
        }

        private static void OnKeyboardFocusSelectText(object sender, KeyboardFocusChangedEventArgs arguments)
        {
            // The selection happens only when focus lands on the text box itself.
            if (arguments.OriginalSource is TextBoxBase target) {
                target.SelectAll();
            }
        }

        /// <summary>
        /// These attributes make XAML tooling offer the property on TextBoxBase elements only.
        /// </summary>
        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static bool GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (bool) dependencyObject.GetValue(SetProperty);
        }

        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static void SetSet(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(SetProperty, value);
        }
    }
}
