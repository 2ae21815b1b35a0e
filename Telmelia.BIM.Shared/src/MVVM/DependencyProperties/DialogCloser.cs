/*
 * Lets a view model close a dialog by binding a bool? to the attached DialogResult property on a
 * Window. A non-null value is checked against the window's state and copied to
 * Window.DialogResult, and the attached value is then reset to null so the next request again
 * starts from null.
 */
using System;
using System.Windows;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class DialogCloser
    {
        public static readonly string PropertyName = nameof(Window.DialogResult);

        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(PropertyName, typeof(bool?), typeof(DialogCloser),
                new PropertyMetadata(DialogResultChanged));

        private static void DialogResultChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            var window = dependencyObject as Window;
            // Null values are ignored, including the reset made at the end of this method.
            if (window == null || arguments.NewValue == null) {
                return;
            }

            // A change straight from one non-null value to another, e.g. true to false with no
            // reset in between, is rejected.
            if (arguments.OldValue != null) {
                throw new ArgumentException(
                    $"{PropertyName} can't change from {arguments.OldValue} to {arguments.NewValue}");
            }

            if (!window.IsInitialized) {
                throw new ArgumentException(
                    $"{PropertyName} is called before the window is initialized");
            }

            if (!window.IsLoaded) {
                throw new ArgumentException(
                    $"{PropertyName} is called before the window is loaded");
            }

            if (!window.IsVisible) {
                throw new ArgumentException(
                    $"{PropertyName} is called before the window is visible");
            }

            // A window that already has a result keeps it unchanged.
            if (window.DialogResult.HasValue) {
                return;
            }

            // Assigning Window.DialogResult on a window opened with ShowDialog closes that window.
            window.DialogResult = arguments.NewValue as bool?;
            window.SetValue(DialogResultProperty, null);
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
