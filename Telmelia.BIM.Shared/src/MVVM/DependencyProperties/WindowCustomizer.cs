/*
 * Attached CanMaximize and CanMinimize properties that turn a window's maximize and minimize
 * ability on or off through a WindowHelper. Both default to true, and because change callbacks run
 * only on an actual change, leaving the default never calls WindowHelper. A change on a window
 * that has not loaded yet is deferred to its Loaded event; on a loaded window it is applied at
 * once. Targets that are not Windows are ignored.
 */
using System.Windows;
using Telmelia.BIM.Shared.MVVM.Controller;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class WindowCustomizer
    {
        public static readonly DependencyProperty CanMaximizeProperty =
            DependencyProperty.RegisterAttached("CanMaximize", typeof(bool), typeof(WindowCustomizer),
                new PropertyMetadata(true, OnCanMaximizeChanged));

        public static readonly DependencyProperty CanMinimizeProperty =
            DependencyProperty.RegisterAttached("CanMinimize", typeof(bool), typeof(WindowCustomizer),
                new PropertyMetadata(true, OnCanMinimizeChanged));

        public static bool GetCanMaximize(DependencyObject dependencyObject) =>
            (bool) dependencyObject.GetValue(CanMaximizeProperty);

        public static bool GetCanMinimize(DependencyObject dependencyObject) =>
            (bool) dependencyObject.GetValue(CanMinimizeProperty);

        public static void SetCanMaximize(DependencyObject dependencyObject, bool value) =>
            dependencyObject.SetValue(CanMaximizeProperty, value);

        public static void SetCanMinimize(DependencyObject dependencyObject, bool value) =>
            dependencyObject.SetValue(CanMinimizeProperty, value);

        private static void OnCanMaximizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not Window window) {
                return;
            }

            if (window.IsLoaded) {
                // Calling the handler directly with nulls applies the value now; the unsubscribe
                // inside it then removes nothing.
                InternalMethod(null, null);
            } else {
                // Each change made before loading queues its own handler, and they run in
                // subscription order, so e.g. setting false and then true leaves maximize enabled.
                window.Loaded += InternalMethod;
            }

            return;


            void InternalMethod(object sender, RoutedEventArgs loadedArguments)
            {
                // The captured arguments hold the value of this particular change, not the value
                // that is current when Loaded fires.
                if ((bool) arguments.NewValue) {
                    new WindowHelper(window).EnableMaximize();
                } else {
                    new WindowHelper(window).DisableMaximize();
                }

                // Removing itself ensures this change is applied once, even if the window raises
                // Loaded again.
                window.Loaded -= InternalMethod;
            }
        }

        private static void OnCanMinimizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is not Window window) {
                return;
            }

            if (window.IsLoaded) {
                InternalMethod(null, null);
            } else {
                window.Loaded += InternalMethod;
            }

            return;

            // Same deferral as in OnCanMaximizeChanged, applied to minimize.
            void InternalMethod(object sender, RoutedEventArgs loadedArguments)
            {
                if ((bool) arguments.NewValue) {
                    new WindowHelper(window).EnableMinimize();
                } else {
                    new WindowHelper(window).DisableMinimize();
                }

                window.Loaded -= InternalMethod;
            }
        }
    }
}
