using System;
using System.Runtime.InteropServices;

namespace Telmelia.BIM.Shared.NativeMethods
{
    /// <summary>
    /// GDI interop. A handle passed to DeleteObject is invalid afterwards and must not be used
    /// again.
    /// </summary>
    public static class GdiNativeMethods
    {
        /// <summary>
        /// The DeleteObject function deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object. After the object is deleted, the specified handle is no longer valid.
        /// Applications must not delete a drawing object whose handle is currently selected into a device context (DC). If the object to be deleted is currently selected into a DC, the DeleteObject call fails, and the object is not destroyed.
        /// If DeleteObject is called while a pattern brush is selected into a device context, the system does not delete the brush until it is no longer selected. For example, if DeleteObject is called while a pattern brush is selected, the object is not deleted until the brush is selected out of the device context. However, when this happens, GDI sets the hbrush member of the CWPRETSTRUCT structure to zero.
        /// After a memory device context is deleted, applications must also delete the bitmap selected into the device context. Bitmaps use huge amounts of disk space. Failing to remove any unnecessary bitmaps, even bitmaps no longer selected into memory device contexts, may result in a significant waste of disk space. If DeleteObject is called on a bitmap that is still selected into a memory device context when the context is deleted, the bitmap object is not deleted.
        /// https://docs.microsoft.com/en-us/windows/win32/api/wingdi/nf-wingdi-deleteobject
        /// </summary>
        /// <param name="hObject">
        /// A logical pen, brush, font, bitmap, region, or palette to delete.
        /// </param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
