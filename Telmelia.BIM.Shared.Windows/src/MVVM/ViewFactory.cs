/*
 * Creates WPF windows with a view model as their DataContext, and can show them modally. The
 * overloads without a view model argument build one through its parameterless constructor and
 * forward to the overloads that take it. Every window is built by Create. Showing uses ShowDialog,
 * so the call blocks until the window closes and then returns its result.
 */
using System;
using System.Windows;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Windows.MVVM
{
    public static class ViewFactory
    {
        public static TWindow Create<TViewModel, TWindow>()
            where TViewModel : NotifyingObject, new()
            where TWindow : Window, new()
        {
            // Each call builds a new view model, so two calls give two windows that share no
            // state.
            return Create<TWindow>(new TViewModel());
        }

        public static bool? Show<TViewModel, TWindow>()
            where TViewModel : NotifyingObject, new()
            where TWindow : Window, new()
        {
            return Show<TWindow>(new TViewModel());
        }

        public static bool Show<TViewModel, TWindow>(bool defaultValue)
            where TViewModel : NotifyingObject, new()
            where TWindow : Window, new()
        {
            return Show<TWindow>(new TViewModel(), defaultValue);
        }

        public static TWindow Create<TWindow>(NotifyingObject viewModel)
            where TWindow : Window, new()
        {
            if (viewModel is null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            var view = new TWindow
            {
                DataContext = viewModel,
            };
            return view;
        }

        public static bool? Show<TWindow>(NotifyingObject viewModel)
            where TWindow : Window, new()
        {
            if (viewModel is null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            var window = Create<TWindow>(viewModel);

            // This blocks until the window closes; DialogCloser's DialogResult is one way a bound
            // view model can set this result.
            return window.ShowDialog();
        }

        public static bool Show<TWindow>(NotifyingObject viewModel, bool defaultValue)
            where TWindow : Window, new()
        {
            if (viewModel is null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            var value = Show<TWindow>(viewModel);
            // defaultValue is used only when ShowDialog returns null, which turns the result into
            // a plain bool.
            return value ?? defaultValue;
        }
    }
}
