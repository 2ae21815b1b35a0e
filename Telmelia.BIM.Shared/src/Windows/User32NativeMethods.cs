using System;
using System.Runtime.InteropServices;

namespace Telmelia.BIM.Shared.NativeMethods
{
    /// <summary>
    /// User32 interop for reading and changing window attributes, such as the style bits
    /// WindowHelper changes.
    /// </summary>
    public static class User32NativeMethods
    {
        /// <summary>
        /// The GetWindowLong function retrieves information about the specified window.
        /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/nf-winuser-getwindowlongw
        /// </summary>
        /// <param name="hWnd">
        /// A handle to the window and, indirectly, the class to which the window belongs.
        /// </param>
        /// <param name="nIndex">The zero-based offset to the value to be retrieved.</param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLongPtr(IntPtr hWnd, int nIndex);

        /// <summary>
        /// The SetWindowLong function changes an attribute of the specified window.
        /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/nf-winuser-setwindowlongw
        /// </summary>
        /// <param name="hWnd">
        /// A handle to the window and, indirectly, the class to which the window belongs.
        /// </param>
        /// <param name="nIndex">
        /// The zero-based offset to the value to be set. Valid values are in the range zero through the number of bytes of extra window memory, minus the size of an integer.
        /// </param>
        /// <param name="dwNewLong">
        /// The replacement value.
        /// </param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLongPtr(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
