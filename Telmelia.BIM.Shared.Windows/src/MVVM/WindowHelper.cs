using System;
using System.Windows;
using System.Windows.Interop;
using Telmelia.BIM.Shared.NativeMethods;

namespace Telmelia.BIM.Shared.Windows.MVVM
{
    /// <summary>
    /// Represents a helper class for configuring an WPF <see cref="Window"/>.
    /// </summary>
    public sealed class WindowHelper
    {
        /// <summary>
        /// Identifies the "GWL_STYLE" enum.
        /// </summary>
        public const int GwlStyle = -16;
        
        /// <summary>
        /// Identifies the "WS_MAXIMIZEBOX" enum.
        /// </summary>
        public const int WsMaximizebox = 65536;
        
        /// <summary>
        /// Identifies the "WS_MINIMIZEBOX" enum.
        /// </summary>
        public const int WsMinimizebox = 131072;
        
        /// <summary>
        /// Identifies the "WS_SYSMENU" enum.
        /// </summary>
        public const int WsSysMenu = 524288;

        /// <summary>
        /// The referenced window object, which represents an WPF <see cref="Window"/>.
        /// </summary>
        private readonly Window _window;
        
        /// <summary>
        /// The referenced <see cref="WindowInteropHelper"/> object.
        /// </summary>
        private readonly WindowInteropHelper _windowInteropHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowHelper"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="window"/> is <c>null</c>.</exception>
        public WindowHelper(Window window)
        {
            // The window is also used as the lock object for every style change below.
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _windowInteropHelper = new WindowInteropHelper(window);
            // The native handle is created now, so the style methods work before the window is
            // shown; the style is read and written on this handle.
            _windowInteropHelper.EnsureHandle();
        }

        /// <summary>
        /// Disables the maximizing function.
        /// </summary>
        public void DisableMaximize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                // Reads the current style and clears only the maximize bit, leaving every other
                // style bit unchanged.
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) & ~WsMaximizebox);
            }
        }
        
        /// <summary>
        /// Disables the minimizing function.
        /// </summary>
        public void DisableMinimize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) & ~WsMinimizebox);
            }
        }
        
        /// <summary>
        /// Disables the sytem menu functionality.
        /// </summary>
        public void DisableSysMenu()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) & ~WsSysMenu);
            }
        }
        
        /// <summary>
        /// Disables the maximizing and minimizing function.
        /// </summary>
        public void DisableMinimizeMaximize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                // Both bits are cleared in one write, so the style is never left with only one of
                // them changed.
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) & ~WsMinimizebox & ~WsMaximizebox);
            }
        }
        
        /// <summary>
        /// Enables the maximizing function.
        /// </summary>
        public void EnableMaximize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) | WsMaximizebox);
            }
        }
        
        /// <summary>
        /// Enables the minimizing function.
        /// </summary>
        public void EnableMinimize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) | WsMinimizebox);
            }
        }
        
        /// <summary>
        /// Enables the system menu functionality.
        /// </summary>
        public void EnableSysMenu()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) | WsSysMenu);
            }
        }
        
        /// <summary>
        /// Enables the maximizing and minimizing function.
        /// </summary>
        public void EnableMinimizeMaximize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                // Both bits are set in one write for the same reason as when disabling them.
                User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle) | WsMinimizebox | WsMaximizebox);
            }
        }
        
        /// <summary>
        /// Toggles the maximizing function.
        /// </summary>
        public void ToggleMaximize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                int windowStyle = User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle);

                // OR-ing the bit in leaves the value unchanged only if the bit is already set, so
                // this tests for an enabled maximize box.
                if ((windowStyle | WsMaximizebox) == windowStyle)
                {
                    User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, windowStyle & ~WsMaximizebox);
                }
                else
                {
                    User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, windowStyle | WsMaximizebox);
                }
            }
        }

        /// <summary>
        /// Toggles the minimizing function.
        /// </summary>
        public void ToggleMinimize()
        {
            lock (_window)
            {
                IntPtr hwnd = _windowInteropHelper.Handle;
                int windowStyle = User32NativeMethods.GetWindowLongPtr(hwnd, GwlStyle);

                // Same bit test as for maximize, applied to the minimize box.
                if ((windowStyle | WsMinimizebox) == windowStyle)
                {
                    User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, windowStyle & ~WsMinimizebox);
                }
                else
                {
                    User32NativeMethods.SetWindowLongPtr(hwnd, GwlStyle, windowStyle | WsMinimizebox);
                }
            }
        }
    }
}
