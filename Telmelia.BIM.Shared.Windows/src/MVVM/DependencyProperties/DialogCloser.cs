/*
 * Attached bool? property that lets a view model close a dialog by binding a value to it. When a
 * non-null value arrives on a window that is initialized, loaded and visible, it is copied to
 * Window.DialogResult, which closes a window opened with ShowDialog. The attached value is then
 * reset to null, so every assignment starts from null.
 */
using System;
using System.Windows;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class DialogCloser
    {
        public static readonly string PropertyName = "DialogResult";

        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(
                PropertyName,
                typeof(bool?),
                typeof(DialogCloser),
                new PropertyMetadata(DialogResultChanged));

        private static void DialogResultChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not Window window)
            {
                return;
            }

            if (arguments.NewValue is null)
            {
                return;
            }

            // Each assignment has to start from null; a change from one non-null value to another,
            // such as true to false, throws.
            if (arguments.OldValue is not null)
            {
                throw new ArgumentException(
                    $"{PropertyName} can't change from {arguments.OldValue?.ToString()} to {arguments.NewValue?.ToString()}");
            }

            if (!window.IsInitialized)
            {
                throw new ArgumentException($"{PropertyName} is called before the window is initialized");
            }

            if (!window.IsLoaded)
            {
                throw new ArgumentException($"{PropertyName} is called before the window is loaded");
            }

            if (!window.IsVisible)
            {
                throw new ArgumentException($"{PropertyName} is called before the window is visible");
            }

            // A window that already has a DialogResult is left unchanged.
            if (window.DialogResult != null)
            {
                return;
            }

            window.DialogResult = arguments.NewValue as bool?;
            // The reset raises this callback again, and that second run returns at the null check
            // above.
            window.SetValue(DialogResultProperty, null);
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
