using System.Windows;

namespace Telmelia.BIM.Shared.Windows.MVVM.DependencyProperties
{
    /// <summary>
    ///     Represents a custimizer for window.
    /// </summary>
    public static class WindowCustomizer
    {
        /// <summary>
        ///     Corresponds to the CanMaximize dependency property.
        /// </summary>
        public static readonly DependencyProperty CanMaximizeProperty =
            DependencyProperty.RegisterAttached ( "CanMaximize" , typeof ( bool ) , typeof ( WindowCustomizer ) ,
                                                  new PropertyMetadata ( true , OnCanMaximizeChanged ) );

        /// <summary>
        ///     Corresponds to the CanMinimize dependency property.
        /// </summary>
        public static readonly DependencyProperty CanMinimizeProperty =
            DependencyProperty.RegisterAttached ( "CanMinimize" , typeof ( bool ) , typeof ( WindowCustomizer ) ,
                                                  new PropertyMetadata ( true , OnCanMinimizeChanged ) );

        /// <summary>
        ///     Called when CanMaximize property changed.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <param name="arguments"> Represents the CanMaximize property arguments. </param>
        private static void OnCanMaximizeChanged ( DependencyObject dependencyObject , DependencyPropertyChangedEventArgs arguments )
        {
            // Only Window instances are handled; setting the property on any other element is
            // silently ignored.
            if ( dependencyObject is not Window window )
            {
                return;
            }

            // The window helper needs a window that has been shown, so a change made before
            // loading is deferred until the Loaded event fires.
            if ( window.IsLoaded )
            {
                // Null sender and arguments are fine here because the local handler never reads
                // them.
                UpdateMaximize( null , null );
            }
            else
            {
                // The handler captures this change's arguments, so each change made before loading
                // queues its own handler and the last one to run wins.
                window.Loaded += UpdateMaximize;
            }

            // The local function closes over the window and the new value, so the value applied is
            // the one from this change, not a later read of the property.
            void UpdateMaximize( object sender , RoutedEventArgs e )
            {
                if ( ( bool )arguments.NewValue )
                {
                    new WindowHelper( window ).EnableMaximize();
                }
                else
                {
                    new WindowHelper( window ).DisableMaximize();
                }

                // Unsubscribing makes the deferred handler run at most once; when called directly
                // it removes nothing and is harmless.
                window.Loaded -= UpdateMaximize;
            }
        }

        /// <summary>
        ///     Called when CanMinimize property changed.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <param name="arguments"> Represents the CanMinimize property arguments. </param>
        private static void OnCanMinimizeChanged ( DependencyObject dependencyObject , DependencyPropertyChangedEventArgs arguments )
        {
            // Only Window instances are handled; any other element is silently ignored.
            if ( dependencyObject is not Window window )
            {
                return;
            }

            // Mirrors the maximize path: apply now if loaded, otherwise wait for the Loaded event.
            if ( window.IsLoaded )
            {
                UpdateMinimize( null , null );
            }
            else
            {
                // Each change made before loading adds its own one-shot handler, so the last
                // handler to run decides the final state.
                window.Loaded += UpdateMinimize;
            }

            void UpdateMinimize( object sender , RoutedEventArgs e )
            {
                if ( ( bool )arguments.NewValue )
                {
                    new WindowHelper( window ).EnableMinimize();
                }
                else
                {
                    new WindowHelper( window ).DisableMinimize();
                }

                // Unsubscribing makes the deferred handler run once only.
                window.Loaded -= UpdateMinimize;
            }
        }

        /// <summary>
        ///     Gets a value for the CanMaximize dependency property.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <returns> The value of CanMaximize dependency property for the given window. </returns>
        public static bool GetCanMaximize ( DependencyObject dependencyObject )
        {
            // The default metadata is true, so an unset window reports that maximizing is allowed.
            return ( bool )dependencyObject.GetValue ( CanMaximizeProperty );
        }

        /// <summary>
        ///     Gets a value for the CanMinimize dependency property.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <returns> The value of CanMinimize dependency property for the given window. </returns>
        public static bool GetCanMinimize ( DependencyObject dependencyObject )
        {
            return ( bool )dependencyObject.GetValue ( CanMinimizeProperty );
        }

        /// <summary>
        ///     Sets a value for the CanMaximize dependency property.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <param name="value"> The new value of CanMaximize dependency property for the given window. </param>
        public static void SetCanMaximize ( DependencyObject dependencyObject , bool value )
        {
            dependencyObject.SetValue ( CanMaximizeProperty , value );
        }

        /// <summary>
        ///     Sets a value for the CanMinimize dependency property.
        /// </summary>
        /// <param name="dependencyObject"> Represents the Window instance. </param>
        /// <param name="value"> The new value of CanMinimize dependency property for the given window. </param>
        public static void SetCanMinimize ( DependencyObject dependencyObject , bool value )
        {
            dependencyObject.SetValue ( CanMinimizeProperty , value );
        }
    }
}
