/*
 * Converts a GDI+ bitmap into a WPF BitmapSource through a native HBITMAP handle, which is
 * released once WPF has built its copy from it.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Telmelia.BIM.Shared.NativeMethods;

namespace Telmelia.BIM.Shared.Windows
{
    public static class BitmapSourceFactory
    {
        public static BitmapSource Create(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException(nameof(bitmap));
            }

            var handle = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                    handle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // GetHbitmap creates a GDI object that the caller owns, so deleting it in finally
                // frees it even if the conversion throws.
                GdiNativeMethods.DeleteObject(handle);
            }
        }
    }
}
