/*
 * Turns Revit's preview of an element type into a WPF BitmapSource: the GDI+ bitmap goes through a
 * GDI handle that is freed afterwards, and a blank image stands in when Revit returns no preview.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Telmelia.BIM.Shared.NativeMethods;

namespace Telmelia.BIM.Revit.FamilyGeneration.Extensions
{
    public static class ElementTypeExtensions
    {
        /// <summary>Revit's preview of the type as a WPF image of the given size; an empty image when Revit has none.</summary>
        public static BitmapSource GetPreviewImageSource(this ElementType elementType, int width, int height)
        {
            if (elementType is null)
                throw new ArgumentNullException(nameof(elementType));

            using (var bitmap = elementType.GetPreviewImage(new System.Drawing.Size(width, height)))
            {
                // Sizes are clamped to at least 1 because WPF rejects a zero size; e.g. 0 by 50
                // gives a 1×50 image with stride 4 and 200 zero bytes, fully transparent in
                // Bgra32.
                if (bitmap is null)
                    return BitmapSource.Create(Math.Max(width, 1), Math.Max(height, 1), 96, 96, System.Windows.Media.PixelFormats.Bgra32, null,
                        new byte[Math.Max(width, 1) * Math.Max(height, 1) * 4], Math.Max(width, 1) * 4);

                var handle = bitmap.GetHbitmap();
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // GetHbitmap creates a GDI object the caller must release; the finally block
                    // frees it even when the conversion throws.
                    GdiNativeMethods.DeleteObject(handle);
                }
            }
        }
    }
}
