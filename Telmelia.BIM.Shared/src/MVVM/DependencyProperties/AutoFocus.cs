/*
 * Attached property "Set" that, when it becomes true, gives an element both logical focus and
 * keyboard focus. If the element's logical Window, or the element itself when no Window is found,
 * has not loaded yet, the request waits for its Loaded event and then unsubscribes. The focus call
 * is queued on the element's dispatcher at ContextIdle priority, so it runs after pending layout
 * and rendering work rather than inside the property change. Setting the value to false does
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telmelia.BIM.Shared.MVVM.Extensions;

namespace Telmelia.BIM.Shared.MVVM.DependencyProperties
{
    public static class AutoFocus
    {
        public static bool GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (bool) dependencyObject.GetValue(AutoFocusProperty);
        }

        public static void SetSet(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(AutoFocusProperty, value);
        }

        public static readonly DependencyProperty AutoFocusProperty =
            DependencyProperty.RegisterAttached("Set", typeof(bool), typeof(AutoFocus),
                new UIPropertyMetadata(false, AutoFocusPropertyChanged));

        public static void AutoFocusPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject == null) {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            var elementToFocus = dependencyObject as FrameworkElement;
            if (elementToFocus == null) {
                return;
            }

            // GetLogicalParent also matches the element itself, so a Window with this property set
            // waits on its own Loaded event.
            var elementToFocusParent = elementToFocus.GetLogicalParent<Window>() ?? elementToFocus;
            if (arguments.NewValue as bool? != true) {
                return;
            }

            // Waiting on the Window means focus is given only once the whole window has loaded,
            // not just this element.
            if (elementToFocusParent.IsLoaded) {
                FocusDispatched(elementToFocus);
            } else {
                elementToFocusParent.Loaded += OnLoaded;
            }

            return;

            void OnLoaded(object sender, RoutedEventArgs loadedArguments)
            {
                // The handler removes itself first, so a later Loaded event on the same window
                // does not focus the element again.
                elementToFocusParent.Loaded -= OnLoaded;
                FocusDispatched(elementToFocus);
            }
        }

        private static void FocusDispatched(FrameworkElement? elementToFocus)
        {
            if (elementToFocus == null) {
                throw new ArgumentNullException(nameof(elementToFocus));
            }

            var action = new Action(() => Focus(elementToFocus));
            if (elementToFocus.Dispatcher == null) {
                throw new Exception("Dispatcher is null.");
            }

            // BeginInvoke returns at once, and Focus runs later on the thread that owns the
            // element.
            elementToFocus.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, action);
        }

        private static void Focus(FrameworkElement? elementToFocus)
        {
            if (elementToFocus == null) {
                throw new ArgumentNullException(nameof(elementToFocus));
            }

            // Focus sets logical focus within the element's focus scope, and Keyboard.Focus also
            // directs keyboard input to it.
            elementToFocus.Focus();
            Keyboard.Focus(elementToFocus);
        }
    }
}
