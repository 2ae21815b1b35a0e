using System;
using System.Windows;

namespace Telmelia.BIM.Shared.MVVM.Controller
{
    /// <summary>
    /// Represents a window factory. This class cannot be inherited.
    /// </summary>
    public static class ViewFactory
    {
        /// <summary>
        /// Creates a <see cref="Window" /> with a specified <typeparamref name="TViewModel" /> as its <see cref="NotifyingObject" />.
        /// </summary>
        /// <returns>Returns a <typeparamref name="TWindow" />.</returns>
        /// <typeparam name="TViewModel">A type which is inherited from <see cref="NotifyingObject" /> and implements a default constructor.</typeparam>
        public static TWindow Create<TViewModel, TWindow>() where TViewModel : NotifyingObject, new() where TWindow : Window, new()
        {
            // Each call creates a fresh view model through its parameterless constructor, so no
            // state is shared between windows.
            return Create<TWindow>(new TViewModel());
        }
        
        /// <summary>
        /// Shows a <see cref="Window" /> with a specified <typeparamref name="TViewModel" /> as its <see cref="NotifyingObject" />.
        /// </summary>
        /// <returns>Returns a <see cref="Nullable{Boolean}" />.</returns>
        /// <typeparam name="TViewModel">A type which is inherited from <see cref="NotifyingObject" /> and implements a default constructor.</typeparam>
        public static bool? Show<TViewModel, TWindow>() where TViewModel : NotifyingObject, new() where TWindow : Window, new()
        {
            return Show<TWindow>(new TViewModel());
        }
        
        /// <summary>
        /// Shows a <see cref="Window" /> with a specified <typeparamref name="TViewModel" /> as its <see cref="NotifyingObject" />. A default value can be specified, if <see cref="Window.ShowDialog" /> result is <c>null</c>.
        /// </summary>
        /// <returns>Returns the dialog result, or <paramref name="defaultValue" /> if it is <c>null</c>.</returns>
        /// <typeparam name="TViewModel">A type which is inherited from <see cref="NotifyingObject" /> and implements a default constructor.</typeparam>
        public static bool Show<TViewModel, TWindow>(bool defaultValue) where TViewModel : NotifyingObject, new() where TWindow : Window, new()
        {
            // A null dialog result, for example from closing the window, is replaced by the given
            // default.
            return Show<TWindow>(new TViewModel(), defaultValue);
        }

        /// <summary>
        /// Creates a <typeparamref name="TWindow" /> with a specified <paramref name="viewModel" /> as its <see cref="NotifyingObject" />.
        /// </summary>
        /// <returns>Returns a <typeparamref name="TWindow" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="viewModel" /> is <c>null</c> .</exception>
        /// <typeparam name="TWindow">A type which represents a window and inherited from <see cref="Window" />.</typeparam>
        public static TWindow Create<TWindow>(NotifyingObject viewModel) where TWindow : Window, new()
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // The view model is set as DataContext before the window is shown, so bindings resolve
            // against it from the start.
            return new TWindow { DataContext = viewModel };
        }

        /// <summary>
        ///  Shows a <typeparamref name="TWindow" /> with a specified <paramref name="viewModel" /> as its <see cref="NotifyingObject" />.
        /// </summary>
        /// <returns>Returns a <see cref="Nullable{Boolean}" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="viewModel" /> is <c>null</c> .</exception>
        /// <typeparam name="TWindow">A type which represents a window and inherited from <see cref="Window" />.</typeparam>
        public static bool? Show<TWindow>(NotifyingObject viewModel) where TWindow : Window, new()
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // ShowDialog blocks until the window closes and returns its DialogResult, which stays
            // null if none was set.
            return Create<TWindow>(viewModel).ShowDialog(); 
        }
        
        /// <summary>
        /// Shows a <typeparamref name="TWindow" /> with a specified <paramref name="viewModel" /> as its <see cref="NotifyingObject" />. A default value can be specified, if <see cref="Window.ShowDialog" /> result is <c>null</c>.
        /// </summary>
        /// <returns>Returns the dialog result, or <paramref name="defaultValue" /> if it is <c>null</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="viewModel" /> is <c>null</c> .</exception>
        /// <typeparam name="TWindow">A type which represents a window and inherited from <see cref="Window" />.</typeparam>
        public static bool Show<TWindow>(NotifyingObject viewModel, bool defaultValue) where TWindow : Window, new()
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // The null check is repeated here so the exception names this method's argument before
            // any window is created.
            return Show<TWindow>(viewModel) ?? defaultValue;
        }
    }
}
