/*
 * Attached property that gives keyboard focus to an element once it is set to true. The change
 * callback looks for the element's Window in the logical tree and uses the element itself if there
 * is none. If that parent is already loaded, the focus call is queued right away; otherwise it
 * waits for a single Loaded event. The call goes through the dispatcher at ContextIdle priority.
 * Setting the property to false does nothing and does not take focus away.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telmelia.BIM.Shared.Windows.MVVM.Extensions;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    public static class AutoFocus
    {
        /// <summary>
        /// The field name differs from the registered name "Set": XAML addresses it as
        /// AutoFocus.Set, and GetSet and SetSet are the accessors that go with that name.
        /// </summary>
        public static readonly DependencyProperty AutoFocusProperty =
            DependencyProperty.RegisterAttached(
                "Set",
                typeof(bool),
                typeof(AutoFocus),
                new UIPropertyMetadata(false, AutoFocusPropertyChanged));

        public static bool GetSet(DependencyObject dependencyObject)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return (bool)dependencyObject.GetValue(AutoFocusProperty);
        }

        public static void SetSet(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(AutoFocusProperty, value);
        }

        public static void AutoFocusPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs arguments)
        {
            if (dependencyObject is null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            if (dependencyObject is not FrameworkElement elementToFocus)
            {
                return;
            }

            var elementToFocusParent = elementToFocus.GetLogicalParent<Window>() ?? elementToFocus;
            // The pattern matches only a boxed true, so false ends the callback here.
            var isAutoFocus = arguments.NewValue is bool and true;

            if (!isAutoFocus)
            {
                return;
            }

            if (elementToFocusParent.IsLoaded)
            {
                FocusDispatched(elementToFocus);
            }
            else
            {
                // An element whose window has not loaded yet is handled later, when that window
                // (or the element itself) raises Loaded.
                elementToFocusParent.Loaded += OnLoaded;
            }

            void OnLoaded(object sender, RoutedEventArgs e)
            {
                // The local handler removes itself first, so it runs once for this assignment
                // only.
                elementToFocusParent.Loaded -= OnLoaded;
                FocusDispatched(elementToFocus);
            }
        }

        private static void FocusDispatched(FrameworkElement elementToFocus)
        {
            if (elementToFocus is null)
            {
                throw new ArgumentNullException(nameof(elementToFocus));
            }

            var autoFocusAction = () =>
            {
                Focus(elementToFocus);
            };

            if (elementToFocus.Dispatcher is null)
            {
                throw new Exception("Dispatcher is null.");
            }

            // ContextIdle runs after higher-priority work already queued on this dispatcher, such
            // as layout and rendering, so the focus call comes after that work.
            elementToFocus.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                autoFocusAction);
        }

        private static void Focus(FrameworkElement elementToFocus)
        {
            if (elementToFocus is null)
            {
                throw new ArgumentNullException(nameof(elementToFocus));
            }

            // Focus sets logical focus and tries to take keyboard focus; Keyboard.Focus then asks
            // for keyboard focus directly as a second attempt.
            elementToFocus.Focus();
            Keyboard.Focus(elementToFocus);
        }
    }
}
